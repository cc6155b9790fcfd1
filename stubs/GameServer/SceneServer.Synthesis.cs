// Stand-in of the game's scene server: the equipment synthesis window (1227 / eMapCreature_HeCheng).
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>
        /// 1227 / eMapCreature_HeCheng (count byte, object ids): IcEquipHeChengPanel.NEED_NUM pieces of
        /// the bag's equipment of one quality are used up; at hecheng_probability's chance for that
        /// quality one random piece of the next quality (for the first piece's part, if any) comes
        /// into the bag, else the synthesis fails. Pieces with no better kind are at their highest (Msg_Err_MaxLvl).
        /// Answered by 1111 ACHIEVEMENT_DUIHUAN: result, then the item id and the strengthen levels it
        /// carries (none).
        /// </summary>
        void OnHeCheng(ClientLink link, RoleData role, CG_CmdPacket req)
        {
            int count = req.ReadSByte();
            List<ItemData> pieces = new List<ItemData>();
            for (int i = 0; i < count; i++)
            {
                ItemData piece = role.FindItem(req.ReadInt());
                if (piece != null && !pieces.Contains(piece))
                {
                    pieces.Add(piece);
                }
            }
            ItemInfo first = pieces.Count > 0 ? m_tables.FindItem(pieces[0].ItemId) : null;
            EToClientMsg err = EToClientMsg.Msg_Succes;
            if (first == null || pieces.Count != IcEquipHeChengPanel.NEED_NUM || pieces.Count != count
                || pieces.Exists(p => p.HeroDataId != 0 || !m_tables.FindItem(p.ItemId).IsEquip || m_tables.FindItem(p.ItemId).Quality != first.Quality))
            {
                err = EToClientMsg.Msg_Err_Item;
            }
            List<ItemInfo> made = new List<ItemInfo>();
            int[] chance = first != null ? m_tables.HeCheng.Find(r => r.Length >= 2 && r[0] == first.Quality) : null;
            if (err == EToClientMsg.Msg_Succes)
            {
                foreach (ItemInfo info in m_tables.Items.Values)
                {
                    if (info.IsEquip && info.Quality == first.Quality + 1)
                    {
                        made.Add(info);
                    }
                }
                // A piece for the first piece's part, when the tables hold one.
                if (made.Exists(i => i.Part == first.Part))
                {
                    made.RemoveAll(i => i.Part != first.Part);
                }
                if (made.Count == 0 || chance == null)
                {
                    err = EToClientMsg.Msg_Err_MaxLvl;
                }
            }
            CG_CmdPacket ret = ClientLink.Reply(1111);
            ret.WriteByte(SMsgPlayerAchievement.ACHIEVEMENT_DUIHUAN);
            if (err != EToClientMsg.Msg_Succes)
            {
                ret.WriteByte((int)err);
                link.Send(ret);
                return;
            }
            foreach (ItemData piece in pieces)
            {
                TakeFrom(link, role, piece, piece.Count);
            }
            if (m_random.Next(100) >= chance[1])
            {
                ret.WriteByte((int)EToClientMsg.Msg_Fail);
                link.Send(ret);
                return;
            }
            ItemInfo item = made[m_random.Next(made.Count)];
            AddItem(role, item.Id, 1, link);
            ret.WriteByte((int)err);
            ret.WriteShort(item.Id);
            ret.WriteShort(0);
            link.Send(ret);
        }
    }
}
