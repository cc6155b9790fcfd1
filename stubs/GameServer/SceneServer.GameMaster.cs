// The game-master commands of the scene server stand-in: a slash line that the client sends on the
// property channel (IcGameHandler.SendChat, channel 5: vip, name, text) from an account named by
// --gm. Each command changes the role and tells the client through its normal update packets; the
// answer comes back as a system chat line. Diamonds here are the game's currency: no charge is
// paid and the VIP level stays.
using System;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>
        /// Runs the chat line as a game-master command when it is a slash line of a --gm account;
        /// false when it is plain chat.
        /// </summary>
        bool RunGameMasterCommand(ClientLink link, CG_CmdPacket req)
        {
            if (req.ReadSByte() != 5 || link.Account == null || !Login.GameMasters.Contains(link.Account.Name))
            {
                return false;
            }
            req.ReadSByte();
            req.ReadString();
            string text = req.ReadString();
            if (text == null || !text.StartsWith("/"))
            {
                return false;
            }
            string[] words = text.Substring(1).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int[] args = new int[words.Length];
            for (int i = 1; i < words.Length; i++)
            {
                if (!int.TryParse(words[i], out args[i]))
                {
                    return Answer(link, text + ": not a number: " + words[i]);
                }
            }
            string command = words.Length > 0 ? words[0].ToLowerInvariant() : string.Empty;
            RoleData role = link.Role;
            ClientLink.Log(string.Format("scene: gm {0}: {1}", link.Account.Name, text));
            switch (command)
            {
                case "level":
                    if (args.Length != 2 || args[1] < 1 || args[1] > CRoleManager.MAX_PLAYER_LEVEL)
                    {
                        return Answer(link, string.Format("usage: /level N (1 to {0})", CRoleManager.MAX_PLAYER_LEVEL));
                    }
                    SetLevel(link, role, args[1]);
                    return Answer(link, "level " + args[1]);
                case "item":
                    if (args.Length != 3 || args[2] < 1)
                    {
                        return Answer(link, "usage: /item ID COUNT");
                    }
                    if (m_tables.FindItem(args[1]) == null)
                    {
                        return Answer(link, "no item " + args[1]);
                    }
                    return Answer(link, AddItem(role, args[1], args[2], link) ? string.Format("item {0} x{1}", args[1], args[2]) : "the bag is full");
                case "money":
                case "diamond":
                    if (args.Length != 2 || args[1] < 1)
                    {
                        return Answer(link, string.Format("usage: /{0} N (N above 0)", command));
                    }
                    if (command == "money")
                    {
                        AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tongban, args[1]);
                    }
                    else
                    {
                        role.VipMoney += args[1];
                        SendVipMoney(link, role);
                    }
                    return Answer(link, string.Format("{0} +{1}", command, args[1]));
                case "league":
                    return Answer(link, Login.StartLuanZhan(role));
            }
            return Answer(link, "unknown command " + text + " (/level N, /item ID COUNT, /money N, /diamond N, /league)");
        }

        /// <summary>The main role's level is its first hero's: 1019 tells the change (role id, levels).</summary>
        void SetLevel(ClientLink link, RoleData role, int level)
        {
            HeroData hero = role.FindHero(role.BornHeroDataId);
            int old = hero != null ? hero.Level : role.Level;
            role.Level = level;
            if (hero == null || old == level)
            {
                return;
            }
            hero.Level = level;
            hero.Exp = 0;
            CG_CmdPacket up = ClientLink.Reply(1019);
            up.WriteInt(hero.EntityId);
            up.WriteByte(level - old);
            link.Send(up);
        }

        /// <summary>A system chat line (channel 5: vip, name, text) to the game master.</summary>
        bool Answer(ClientLink link, string text)
        {
            CG_CmdPacket line = ClientLink.Reply(999);
            line.WriteByte(5);
            line.WriteByte(0);
            line.WriteString("GM");
            line.WriteString(text);
            Login.SendTo(link.Role.DataId, line);
            return true;
        }
    }
}
