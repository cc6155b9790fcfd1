// Stand-in of the operator's gift code portal (IcSystemConfigUI.SendGiftKey's GET to the settings'
// GiftKeyUrl), on the update site: it checks the request's sign (md5 of the upper-cased
// "businessid=..&username=..&areaid=..&newcardid=..&time=..&key=" and the settings' SiteKey) and
// redeems a code of its list once per role: the award goes by the game's mail to the account's
// role in the scene. It answers the number the client shows as EXCHANGE_MSG_<n>: 1 redeemed,
// 2 a bad sign, 3 an unknown code (or no role of the account in the scene), 4 a code used already.
using System.Collections.Generic;
using System.Collections.Specialized;

namespace GameServer
{
    public class GiftCodeService
    {
        /// <summary>The codes it knows: the award's item id (or a mail gift, 10001 diamonds) and count.</summary>
        public static readonly Dictionary<string, int[]> Codes = new Dictionary<string, int[]>(System.StringComparer.OrdinalIgnoreCase)
        {
            { "WELCOME", new int[] { 10001, 100 } },
            { "PRESTIGE", new int[] { 5010, 2 } },
        };

        readonly AccountStore m_store;
        readonly SceneServer m_scene;
        readonly string m_siteKey;
        /// <summary>The path it answers on (the settings' GiftKeyUrl).</summary>
        public readonly string ServiceUrl;

        public GiftCodeService(AccountStore store, SceneServer scene, string siteKey, string serviceUrl)
        {
            m_store = store;
            m_scene = scene;
            m_siteKey = siteKey ?? string.Empty;
            ServiceUrl = serviceUrl ?? string.Empty;
        }

        /// <summary>The answer to a request's query.</summary>
        public string Redeem(NameValueCollection query)
        {
            string code = query["newcardid"] ?? string.Empty;
            string plain = string.Format("businessid={0}&username={1}&areaid={2}&newcardid={3}&time={4}&key={5}",
                query["businessId"], query["username"], query["areaid"], code, query["time"], m_siteKey);
            ClientLink link = m_scene.Links().Find(p => p.Role.Account == query["username"]);
            int[] award;
            int answer = 1;
            lock (m_store.Sync)
            {
                if (query["sign"] != CUtil.Md5(plain.ToUpper()))
                {
                    answer = 2;
                }
                else if (link == null || !Codes.TryGetValue(code, out award))
                {
                    answer = 3;
                }
                else if (!link.Role.Claimed.Add("giftcode/" + code.ToUpper()))
                {
                    answer = 4;
                }
                else
                {
                    m_store.AddMail(link.Role, award[0], award[1], string.Format("Your gift for the code {0}.", code.ToUpper()));
                    m_scene.SendMailCount(link.Role);
                }
            }
            ClientLink.Log(string.Format("gift code portal: {0} gives code {1} -> {2}", query["username"], code, answer));
            return answer.ToString();
        }
    }
}
