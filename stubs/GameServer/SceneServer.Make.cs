// The make panel's requests of the scene server stand-in that the item work (1006) does not
// carry: the equipment advance (1227 / eMapCreature_Advance).
using System;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>
        /// 1227 / eMapCreature_Advance (object id, hero data id, luck item flag): the item becomes
        /// the next one of item/evolutionitem for its material, once the hero has the row's level;
        /// its values are the next item's, grown by its strengthen level. Answered by
        /// PLAYER_UPDATE_PACK_SPACE: result, hero data id, object id, the item (IcAdvanceItem.ReturnAdvance).
        /// </summary>
        void OnMapCreature(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null || req.ReadSByte() != (int)EPackMapCreatureStruct.eMapCreature_Advance)
            {
                return;
            }
            int objectId = req.ReadInt();
            int heroId = req.ReadInt();
            ItemData item = role.FindItem(objectId);
            HeroData hero = role.FindHero(heroId);
            int[] row = item != null ? m_tables.Advances.Find(r => r.Length >= 5 && r[0] == item.ItemId) : null;
            ItemInfo next = row != null ? m_tables.FindItem(row[2]) : null;
            EToClientMsg err = EToClientMsg.Msg_Succes;
            if (next == null || hero == null || item.HeroDataId != hero.DataId)
            {
                err = EToClientMsg.Msg_Err_NoObject;
            }
            else if (hero.Level < row[1])
            {
                err = EToClientMsg.Msg_Err_Lvl;
            }
            else if (role.CountItem(row[3]) < row[4])
            {
                err = EToClientMsg.Msg_Err_Item;
            }
            CG_CmdPacket ret = ClientLink.Reply(1014);
            ret.WriteByte(SMsgPlayer.PLAYER_UPDATE_PACK_SPACE);
            ret.WriteByte((int)err);
            if (err != EToClientMsg.Msg_Succes)
            {
                link.Send(ret);
                return;
            }
            TakeItem(link, role, row[3], row[4]);
            item.ItemId = next.Id;
            item.Attr[4] = m_random.Next(next.Grow[0], Math.Max(next.Grow[0], next.Grow[1]) + 1);
            item.Attr[5] = m_random.Next(next.Grow[2], Math.Max(next.Grow[2], next.Grow[3]) + 1);
            item.Attr[2] = next.Attr1 + item.Attr[4] * item.Attr[1] / 100;
            item.Attr[3] = next.Attr2 + item.Attr[5] * item.Attr[1] / 100;
            ret.WriteInt(heroId);
            ret.WriteInt(item.ObjectId);
            WriteItem(ret, item);
            link.Send(ret);
        }
    }
}
