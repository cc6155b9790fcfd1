using System.Collections.Generic;

// Stand-in of the game's scene server: the continuous-buy floors and the hero activity (hero
// tasks paid in fragments) of the operations activity window.
namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>Times each hero task (EHeroHuoYueType order) is needed, and the fragments it pays.</summary>
        static readonly int[] HeroHuoYueNeed = { 1, 5, 3, 3, 3, 1, 1, 1 };
        const int HeroHuoYueAward = 5;

        /// <summary>
        /// 1114 / 4 (floor): buys a continuous-buy floor for its diamonds, once, after the floor
        /// below; the floor's items go to the bag and the state bit LianGou_0 &lt;&lt; (floor - 1) is set.
        /// Answered by LIBAO_CON_BUY_GET_RET (result, floor).
        /// </summary>
        void BuyConFloor(ClientLink link, RoleData role, int floor, CG_CmdPacket ret)
        {
            int[] row = floor >= 1 && floor <= m_tables.ConBuy.Count && floor <= 9 ? m_tables.ConBuy[floor - 1] : null;
            if (row == null || (floor > 1 && !role.Claimed.Contains(string.Format("7day/4/{0}", floor - 1))))
            {
                ret.WriteByte((int)EToClientMsg.Msg_Err_NoAward);
                return;
            }
            if (role.VipMoney < row[2])
            {
                ret.WriteByte((int)EToClientMsg.Msg_Err_Gem);
                return;
            }
            role.Claimed.Add(string.Format("7day/4/{0}", floor));
            role.VipMoney -= row[2];
            SendVipMoney(link, role);
            for (int i = 0; i < 4; i++)
            {
                if (m_tables.FindItem(row[3 + i * 2]) != null && row[4 + i * 2] > 0)
                {
                    AddItem(role, row[3 + i * 2], row[4 + i * 2], link);
                }
            }
            role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_State_Save] |= (int)ESaveAttrStateType.ESaveAttrState_LianGou_0 << (floor - 1);
            SendSaveAttr(link, role, ESaveAttrIndex.ESaveAttrIndex_State_Save);
            ret.WriteByte((int)EToClientMsg.Msg_Succes);
            ret.WriteByte(floor);
        }

        /// <summary>The hero whose fragments the hero tasks pay: the first one got by fragments that the role lacks.</summary>
        int HeroHuoYueType(RoleData role, out int debrisItem)
        {
            foreach (KeyValuePair<int, int> pair in m_tables.HeroDebris)
            {
                if (role.Heroes.Find(p => p.TypeId == pair.Key) != null)
                {
                    continue;
                }
                debrisItem = pair.Value;
                return pair.Key;
            }
            debrisItem = 0;
            return 0;
        }

        /// <summary>Times a hero task was done: entering the game counts as the login task.</summary>
        static int HeroHuoYueNum(RoleData role, int type)
        {
            return type == (int)EHeroHuoYueType.Login ? 1 : 0;
        }

        /// <summary>1111 / ACHIEVEMENT_HERO_HUOYUE: hero type, then each task's count, need, fragments and taken flag.</summary>
        void SendHeroHuoYue(ClientLink link, RoleData role)
        {
            int debrisItem;
            int heroType = HeroHuoYueType(role, out debrisItem);
            if (heroType == 0)
            {
                return;
            }
            CG_CmdPacket all = ClientLink.Reply(IcOpActivityHeroHuoYue.CMD_ACHIEVEMENT);
            all.WriteByte(SMsgPlayerAchievement.ACHIEVEMENT_HERO_HUOYUE);
            all.WriteShort(heroType);
            all.WriteByte(HeroHuoYueNeed.Length);
            for (int i = 0; i < HeroHuoYueNeed.Length; i++)
            {
                all.WriteByte(i);
                all.WriteShort(HeroHuoYueNum(role, i));
                all.WriteShort(HeroHuoYueNeed[i]);
                all.WriteShort(HeroHuoYueAward);
                all.WriteByte(role.Claimed.Contains("herohuoyue/" + i) ? 1 : 0);
            }
            link.Send(all);
        }

        /// <summary>
        /// 1111 / ACHIEVEMENT_HERO_HUOYUE_AWARD (task type): a done task pays its fragments once.
        /// Answered by ACHIEVEMENT_HERO_HUOYUE_AWARD (result, type).
        /// </summary>
        void OnAchievement(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            int sub = req.ReadSByte();
            if (role == null || sub != SMsgPlayerAchievement.ACHIEVEMENT_HERO_HUOYUE_AWARD)
            {
                ClientLink.Log(string.Format("scene: achievement request {0} not handled", sub));
                return;
            }
            int type = req.ReadSByte();
            int debrisItem;
            HeroHuoYueType(role, out debrisItem);
            string key = "herohuoyue/" + type;
            EToClientMsg err = EToClientMsg.Msg_Succes;
            if (type < 0 || type >= HeroHuoYueNeed.Length || HeroHuoYueNum(role, type) < HeroHuoYueNeed[type])
            {
                err = EToClientMsg.Msg_Err_NoAward;
            }
            else if (role.Claimed.Contains(key))
            {
                err = EToClientMsg.Msg_Err_IsAlreadyGet;
            }
            CG_CmdPacket ret = ClientLink.Reply(IcOpActivityHeroHuoYue.CMD_ACHIEVEMENT);
            ret.WriteByte(SMsgPlayerAchievement.ACHIEVEMENT_HERO_HUOYUE_AWARD);
            ret.WriteByte((int)err);
            if (err == EToClientMsg.Msg_Succes)
            {
                role.Claimed.Add(key);
                if (debrisItem > 0)
                {
                    int have;
                    role.Debris.TryGetValue(debrisItem, out have);
                    role.Debris[debrisItem] = have + HeroHuoYueAward;
                    SendDebris(link, role);
                }
                ret.WriteByte(type);
            }
            link.Send(ret);
        }
    }
}
