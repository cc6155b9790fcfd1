// Stand-in of the game's scene server: the end of an arena tower fight (LoginNetCmd.CMD_SERVANT /
// E_SubCmd_ArenaTowerGameEnd: won, the floor, ten hero data ids). The login server moves the floors; a win pays the
// pvpTowerAward row of the floor taken (gold, courage, items), told on 977 EVENT_CHALLENGE_TOWER_DUNGEON_RANK_AWARD:
// won, gold, experience, four item ids with their counts.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        const int TowerAwardItems = 4;

        void OnArenaTowerEnd(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData me = link.Role;
            if (req.ReadSByte() != (int)E_EquipSubCmd.E_SubCmd_ArenaTowerGameEnd)
            {
                return;
            }
            bool win = req.ReadSByte() != 0;
            int floor = Login.EndTowerFight(me, win, req.ReadSByte());
            int[] row = m_tables.TowerAwards.Find(p => p[0] <= floor && floor <= p[1]);
            CG_CmdPacket award = ClientLink.Reply(977);
            award.WriteByte(SMsgNew_2_Event.EVENT_CHALLENGE_TOWER_DUNGEON_RANK_AWARD);
            if (!win || floor == 0 || row == null)
            {
                award.WriteByte(0);
                link.Send(award);
                return;
            }
            ClientLink.Log(string.Format("scene: {0} takes arena tower floor {1}", me.Name, floor));
            GiveMoney(me, row[2]);
            AddSave(link, me, ESaveAttrIndex.ESaveAttrIndex_Courage, row[3]);
            award.WriteByte(1);
            award.WriteInt(row[2]);
            award.WriteInt(0);
            for (int i = 0; i < TowerAwardItems; i++)
            {
                int item = row[4 + i * 2];
                award.WriteShort(item);
                if (item > 0)
                {
                    award.WriteInt(row[5 + i * 2]);
                    AddItem(me, item, row[5 + i * 2], link);
                }
            }
            link.Send(award);
        }

        /// <summary>Takes the endurance a fight costs from a role in the scene; false when it has too little.</summary>
        public bool TakeEndurance(RoleData role, int amount)
        {
            ClientLink link = FindLink(role.DataId);
            if (link == null || role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Naili] < amount)
            {
                return false;
            }
            AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Naili, -amount);
            return true;
        }
    }
}
