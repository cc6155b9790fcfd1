// Stand-in of the Unity engine: WWW fetches http(s):// with HttpClient and file:// from disk, asynchronously.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient s_client = new HttpClient();

        private readonly Task m_task;
        private byte[] m_bytes;
        private string m_error;
        private volatile bool m_done;
        private volatile float m_progress;

        public WWW(string url)
        {
            this.url = url;
            m_task = Task.Run(() => Fetch(url));
        }

        public string url { get; }

        private async Task Fetch(string address)
        {
            try
            {
                Uri uri = new Uri(address);
                if (uri.IsFile)
                {
                    m_bytes = await File.ReadAllBytesAsync(uri.LocalPath).ConfigureAwait(false);
                }
                else
                {
                    using (HttpResponseMessage response = await s_client.GetAsync(uri).ConfigureAwait(false))
                    {
                        m_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode)
                        {
                            m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_error = e.Message;
                m_bytes = new byte[0];
            }
            m_progress = 1f;
            m_done = true;
        }

        public bool isDone
        {
            get { return m_done; }
        }

        /// <summary>
        /// In this stub progress stays 0 until the fetch ends and then jumps to 1, unlike Unity,
        /// which reports the fraction received while the download runs.
        /// </summary>
        public float progress
        {
            get { return m_done ? 1f : m_progress; }
        }

        /// <summary>Null on success, else the failure message.</summary>
        public string error
        {
            get { return m_done ? m_error : null; }
        }

        /// <summary>The downloaded bytes (empty until done).</summary>
        public byte[] bytes
        {
            get { return m_done && m_bytes != null ? m_bytes : new byte[0]; }
        }

        /// <summary>The downloaded text as UTF-8 (empty until done).</summary>
        public string text
        {
            get
            {
                byte[] b = bytes;
                int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, start, b.Length - start);
            }
        }

        /// <summary>A placeholder texture holding the downloaded bytes.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose()
        {
        }
    }
}
