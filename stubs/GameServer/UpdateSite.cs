// Stand-in of the game's servers: the update site the client asks before it starts
// (IcUpdateAssistant: GET <remoteUrl>/<platform>/update.txt?r=...). It serves the files of one
// folder (the repository's update/) read-only on 127.0.0.1; the query string is ignored. It also
// answers the exchange code list of the red envelopes (Mobile/GetCdkeyList.aspx?...&username=U)
// from the scene server's state, and stands for the operator's gift code portal (GiftCodeService).
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace GameServer
{
    public class UpdateSite
    {
        readonly string m_root;
        HttpListener m_listener;
        /// <summary>The scene server whose red envelope codes the site lists.</summary>
        public SceneServer Scene;
        /// <summary>The platform's sign-in service answered on its path.</summary>
        public SignInService SignIn;
        /// <summary>The gift code portal answered on its path.</summary>
        public GiftCodeService GiftCodes;

        public UpdateSite(string root)
        {
            m_root = Path.GetFullPath(root);
        }

        public void Start(int port)
        {
            m_listener = new HttpListener();
            m_listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            m_listener.Start();
            ClientLink.Log(string.Format("update site on http://127.0.0.1:{0}/ serving {1}", port, m_root));
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Name = "update site";
            thread.Start();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception exc)
                {
                    ClientLink.Log("update site: " + exc.Message);
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            if (Scene != null && path == "Mobile/GetCdkeyList.aspx")
            {
                byte[] list = System.Text.Encoding.UTF8.GetBytes(Scene.CdKeyList(context.Request.QueryString["username"]));
                context.Response.StatusCode = 200;
                context.Response.OutputStream.Write(list, 0, list.Length);
                ClientLink.Log(string.Format("update site: GET {0} -> {1} bytes", path, list.Length));
                return;
            }
            if (GiftCodes != null && path == GiftCodes.ServiceUrl)
            {
                byte[] answer = System.Text.Encoding.UTF8.GetBytes(GiftCodes.Redeem(context.Request.QueryString));
                context.Response.StatusCode = 200;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                return;
            }
            if (SignIn != null && path == SignIn.ServiceUrl && context.Request.HttpMethod == "POST")
            {
                byte[] reply = System.Text.Encoding.UTF8.GetBytes(SignIn.Verify(new StreamReader(context.Request.InputStream).ReadToEnd()));
                context.Response.StatusCode = 200;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                return;
            }
            string file = Path.GetFullPath(Path.Combine(m_root, path));
            bool inside = file.StartsWith(m_root + Path.DirectorySeparatorChar, StringComparison.Ordinal);
            if (context.Request.HttpMethod != "GET" || !inside || !File.Exists(file))
            {
                context.Response.StatusCode = 404;
                ClientLink.Log(string.Format("update site: {0} {1} -> 404", context.Request.HttpMethod, context.Request.Url.AbsolutePath));
                return;
            }
            byte[] data = File.ReadAllBytes(file);
            context.Response.StatusCode = 200;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            ClientLink.Log(string.Format("update site: GET {0} -> {1} bytes", context.Request.Url.AbsolutePath, data.Length));
        }
    }
}
