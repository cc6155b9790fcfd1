// Stand-in of the platform's sign-in service (the account check that UC.AccessProxy posts to
// [UC] serverHost/serviceUrl), on the update site: it checks the request's sign (md5 of the sorted
// "key=value" pairs of its data and the api key of the settings) and answers a UC.JsonResponse for
// the session it was given (data "sid": an account of the login server): state 1 and the account,
// 10 for a bad sign, 11 for a session of no account.
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class SignInService
    {
        readonly AccountStore m_store;
        readonly string m_apiKey;
        /// <summary>The path it answers on ([UC] serviceUrl).</summary>
        public readonly string ServiceUrl;

        public SignInService(AccountStore store, string apiKey, string serviceUrl)
        {
            m_store = store;
            m_apiKey = apiKey ?? string.Empty;
            ServiceUrl = serviceUrl ?? string.Empty;
        }

        /// <summary>The JsonResponse for a posted request.</summary>
        public string Verify(string body)
        {
            JsonNode request = JsonNode.Parse(body);
            SortedDictionary<string, string> data = new SortedDictionary<string, string>();
            foreach (KeyValuePair<string, JsonNode> pair in request["data"].AsObject())
            {
                data[pair.Key] = pair.Value.ToString();
            }
            string signSource = string.Empty;
            foreach (KeyValuePair<string, string> pair in data)
            {
                signSource += pair.Key + "=" + pair.Value;
            }
            JsonObject reply = new JsonObject { ["id"] = request["id"]?.GetValue<long>() ?? 0 };
            string session;
            Account account = null;
            lock (m_store.Sync)
            {
                account = data.TryGetValue("sid", out session) ? m_store.FindAccount(session) : null;
            }
            if ((string)request["sign"] != CUtil.Md5(signSource + m_apiKey))
            {
                reply["state"] = new JsonObject { ["code"] = 10, ["msg"] = "bad sign" };
            }
            else if (account == null)
            {
                reply["state"] = new JsonObject { ["code"] = 11, ["msg"] = "no such session" };
            }
            else
            {
                reply["state"] = new JsonObject { ["code"] = 1, ["msg"] = "ok" };
                reply["data"] = new JsonObject { ["accountId"] = account.Name, ["creator"] = "local", ["nickName"] = account.Name };
            }
            ClientLink.Log(string.Format("sign-in service: session {0} -> {1}", session, reply["state"]["msg"]));
            return reply.ToJsonString();
        }
    }
}
