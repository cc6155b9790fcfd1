// Stand-in of the game's scene server: the red envelope event (ASKROLE 1030, answered on 1050 as
// CNetReceiver.net_r2c_even reads it). Each day from the start hour of server time (UTC+8, as
// the client's panel counts: 20:00, or --red-envelope-hour) for four hours a pool of money waits;
// at its start every role online hears of it (-27). A role of level 28 or more shakes an envelope
// out of the pool (-28, answered -29; all hear the winner congratulated, -28); its money
// (hundredths, player variable RedEnvelopeCashVar) is withdrawn as an exchange code (-36), which
// the site's GetCdkeyList lists again.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>The money of one event, in hundredths.</summary>
        public const int RedEnvelopePool = 100000;
        /// <summary>The most one envelope holds, in hundredths.</summary>
        const int RedEnvelopeMax = 2000;
        /// <summary>The level the shake needs (IcRedEnvelopePanelManage: 28).</summary>
        public const int RedEnvelopeLevel = 28;
        const int RedEnvelopeHours = 4;
        /// <summary>The server's time is UTC+8, as the client counts it (CGameWorld.GetServerTime).</summary>
        const int ServerHoursFromUtc = 8;

        int m_redEnvelopeLeft;
        bool m_redEnvelopeOn;
        /// <summary>The exchange codes withdrawn, per account: date, code, money.</summary>
        readonly Dictionary<string, List<string[]>> m_cdKeys = new Dictionary<string, List<string[]>>();

        /// <summary>Watches the clock: the event starts at the hour and ends four hours later.</summary>
        public void StartRedEnvelopes(int startHour)
        {
            Thread clock = new Thread(() =>
            {
                while (true)
                {
                    CheckRedEnvelopeTime((DateTime.UtcNow.AddHours(ServerHoursFromUtc).Hour - startHour + 24) % 24 < RedEnvelopeHours);
                    Thread.Sleep(1000);
                }
            });
            clock.IsBackground = true;
            clock.Name = "red envelopes";
            clock.Start();
        }

        /// <summary>Starts the event (a full pool, -27 to every role online) or ends it (no money left).</summary>
        public void CheckRedEnvelopeTime(bool inTime)
        {
            lock (m_store.Sync)
            {
                if (inTime == m_redEnvelopeOn)
                {
                    return;
                }
                m_redEnvelopeOn = inTime;
                m_redEnvelopeLeft = inTime ? RedEnvelopePool : 0;
                if (inTime)
                {
                    CG_CmdPacket start = RedEnvelopeEvent(-27);
                    start.WriteInt(m_redEnvelopeLeft);
                    foreach (ClientLink link in Links())
                    {
                        link.Send(start);
                    }
                }
                ClientLink.Log(string.Format("scene: red envelope event {0}", inTime ? "starts" : "ends"));
            }
        }

        static int RedEnvelopeCash(RoleData role)
        {
            return role.Vars[(int)EVarIndex.RedEnvelopeCashVar];
        }

        static CG_CmdPacket RedEnvelopeEvent(int sub)
        {
            CG_CmdPacket packet = ClientLink.Reply(1050);
            packet.WriteByte(sub);
            return packet;
        }

        /// <summary>1030 -25 (money left, own money), -28 (shake) and -36 (withdraw).</summary>
        bool OnRedEnvelope(ClientLink link, RoleData role, int sub)
        {
            switch (sub)
            {
                case -25:
                    {
                        CG_CmdPacket info = RedEnvelopeEvent(-25);
                        info.WriteInt(m_redEnvelopeLeft);
                        info.WriteInt(RedEnvelopeCash(role));
                        link.Send(info);
                    }
                    return true;
                case -28:
                    {
                        int money = 0;
                        if (role.Level >= RedEnvelopeLevel && m_redEnvelopeLeft > 0)
                        {
                            money = m_random.Next(1, Math.Min(m_redEnvelopeLeft, RedEnvelopeMax) + 1);
                            m_redEnvelopeLeft -= money;
                            SetVar(link, role, (int)EVarIndex.RedEnvelopeCashVar, RedEnvelopeCash(role) + money);
                        }
                        CG_CmdPacket open = RedEnvelopeEvent(-29);
                        open.WriteInt(money);
                        open.WriteInt(m_redEnvelopeLeft);
                        link.Send(open);
                        if (money > 0)
                        {
                            CG_CmdPacket told = RedEnvelopeEvent(-28);
                            told.WriteString(role.Name);
                            told.WriteInt(money);
                            foreach (ClientLink other in Links())
                            {
                                other.Send(told);
                            }
                        }
                        ClientLink.Log(string.Format("scene: {0} (Lv.{1}) shakes a red envelope: {2}, {3} left", role.Name, role.Level, money, m_redEnvelopeLeft));
                    }
                    return true;
                case -36:
                    {
                        int cash = RedEnvelopeCash(role);
                        string code = string.Empty;
                        if (cash > 0)
                        {
                            code = string.Format("RE{0:D4}{1:D6}", role.DataId, m_random.Next(1000000));
                            List<string[]> codes;
                            if (!m_cdKeys.TryGetValue(role.Account, out codes))
                            {
                                codes = new List<string[]>();
                                m_cdKeys[role.Account] = codes;
                            }
                            codes.Add(new string[] { DateTime.UtcNow.AddHours(ServerHoursFromUtc).ToString("yyyy-MM-dd HH:mm"), code, (cash / 100f).ToString("f2") });
                            SetVar(link, role, (int)EVarIndex.RedEnvelopeCashVar, 0);
                        }
                        CG_CmdPacket drawn = RedEnvelopeEvent(-36);
                        drawn.WriteString(code);
                        drawn.WriteString(cash > 0 ? string.Empty : "No money to withdraw.");
                        drawn.WriteInt(cash);
                        link.Send(drawn);
                    }
                    return true;
            }
            return false;
        }

        /// <summary>
        /// GetCdkeyList for the site (username = account): a list holding the list of the codes, each
        /// {cdate, cdkey, money}, as IcRedEnvelopePanelManage reads it.
        /// </summary>
        public string CdKeyList(string account)
        {
            StringBuilder json = new StringBuilder("[[");
            lock (m_store.Sync)
            {
                List<string[]> codes;
                if (account != null && m_cdKeys.TryGetValue(account, out codes))
                {
                    for (int i = 0; i < codes.Count; i++)
                    {
                        json.AppendFormat("{0}{{\"cdate\":\"{1}\",\"cdkey\":\"{2}\",\"money\":\"{3}\"}}", i > 0 ? "," : string.Empty, codes[i][0], codes[i][1], codes[i][2]);
                    }
                }
            }
            return json.Append("]]").ToString();
        }
    }
}
