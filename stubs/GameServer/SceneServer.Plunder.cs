// Stand-in of the game's scene server: the plunder fight (1030 MAPC_PVP_PLUNDER_FIGHT with the
// target's data id) costs two endurance and is answered on the login connection (2004
// EVENT_FIGHT_IN: result, the target's place, its team, strength 10); the prize of a fight won
// (1030 MAPC_PVP_GET_PLUNDER_GIFT with the lueduo row and the place) comes on 1050
// EVENT_BATTLE_AWARD: result, gold, diamonds 0, the row's piece (or 0) and the other prizes.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        const int PlunderEndurance = 2;
        const int PlunderGoldPerLevel = 100;

        /// <summary>Each role's plunder fight under way: the target's data id.</summary>
        readonly Dictionary<int, int> m_plunderTargets = new Dictionary<int, int>();

        void OnPlunder(ClientLink link, int sub, CG_CmdPacket req)
        {
            RoleData me = link.Role;
            if (sub == (int)EMapMsgID.MAPC_PVP_PLUNDER_FIGHT)
            {
                RoleData target = m_store.FindRole(req.ReadInt());
                CG_CmdPacket fight = ClientLink.Reply(2004);
                fight.WriteByte(SMsgEvent.EVENT_FIGHT_IN);
                if (target == null || target == me)
                {
                    fight.WriteByte((int)EToClientMsg.Msg_Err_NoObject);
                }
                else if (!TakeEndurance(me, PlunderEndurance))
                {
                    fight.WriteByte((int)EToClientMsg.Msg_Err_NaiLi);
                }
                else
                {
                    m_plunderTargets[me.DataId] = target.DataId;
                    fight.WriteByte((int)EToClientMsg.Msg_Succes);
                    fight.WriteByte(PlunderPlace(me, target));
                    WriteFightHeroes(fight, target);
                    fight.WriteByte(10);
                }
                Login.SendTo(me.DataId, fight);
                return;
            }

            int rowId = req.ReadSByte();
            req.ReadSByte();
            int[] row = m_tables.Plunders.Find(p => p[0] == rowId);
            CG_CmdPacket award = ClientLink.Reply(1050);
            award.WriteByte(SMsgEvent.EVENT_BATTLE_AWARD);
            if (!m_plunderTargets.Remove(me.DataId) || row == null)
            {
                award.WriteByte((int)EToClientMsg.Msg_Err_NoObject);
                link.Send(award);
                return;
            }
            int gold = PlunderGoldPerLevel * me.Level;
            GiveMoney(me, gold);
            AddItem(me, row[2], row[3], link);
            ItemInfo prize = m_tables.FindItem(row[2]);
            bool piece = prize != null && prize.Type == EIsType.EIS_ITEM_DEBRIS;
            award.WriteByte((int)EToClientMsg.Msg_None);
            award.WriteInt(gold);
            award.WriteInt(0);
            award.WriteShort(piece ? row[2] : 0);
            if (piece)
            {
                award.WriteShort(row[3]);
            }
            award.WriteByte(piece ? 0 : 1);
            if (!piece)
            {
                award.WriteShort(row[2]);
                award.WriteShort(row[3]);
            }
            link.Send(award);
        }

        /// <summary>The target's place among the three strongest others, as the plunder list tells it.</summary>
        int PlunderPlace(RoleData me, RoleData target)
        {
            int place = 0;
            foreach (RoleData role in m_store.AllRoles())
            {
                if (role != me && role != target && FightPower(role) > FightPower(target))
                {
                    place++;
                }
            }
            return Math.Min(place, 2);
        }
    }
}
