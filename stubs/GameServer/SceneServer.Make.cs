// The make panel's requests of the scene server stand-in that the item work (1006) does not
// carry: the equipment advance (1227 / eMapCreature_Advance); and the inscription (1006 / 32).
using System;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>
        /// 1227 / eMapCreature_Advance (object id, hero data id, luck item flag): the item becomes
        /// the next one of item/evolutionitem for its material, once the hero has the row's level;
        /// its values are the next item's, grown by its strengthen level; its growth values the next
        /// item's least, raised by its star level's percent, as the advance panel shows them
        /// (CItemManager.GetAddStrength). Answered by
        /// PLAYER_UPDATE_PACK_SPACE: result, hero data id, object id, the item (IcAdvanceItem.ReturnAdvance).
        /// </summary>
        void OnMapCreature(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            int sub = req.ReadSByte();
            if (role != null && sub == (int)EPackMapCreatureStruct.eMapCreature_Fuse)
            {
                OnFuse(link, role, req);
                return;
            }
            if (role != null && sub == (int)EPackMapCreatureStruct.eMapCreature_HeCheng)
            {
                OnHeCheng(link, role, req);
                return;
            }
            if (role == null || sub != (int)EPackMapCreatureStruct.eMapCreature_Advance)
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
            int[] star = m_tables.FindStarUp(CItemDefine.GetStarUpTypeByType(next.Type), item.Attr[7]);
            item.Attr[4] = next.Grow[0] * (star != null ? star[0] : 100) / 100;
            item.Attr[5] = next.Grow[2] * (star != null ? star[0] : 100) / 100;
            item.Attr[2] = next.Attr1 + item.Attr[4] * item.Attr[1] / 100;
            item.Attr[3] = next.Attr2 + item.Attr[5] * item.Attr[1] / 100;
            ret.WriteInt(heroId);
            ret.WriteInt(item.ObjectId);
            WriteItem(ret, item);
            link.Send(ret);
        }

        /// <summary>The money of one inscription by quality, white first (as the client shows it).</summary>
        static readonly int[] MingKeMoney = { 31908, 95724, 159540, 319080, 398850, 398850 };
        const int MingKeMaterial = 20019;

        /// <summary>
        /// 1006 / 32 (object id, hero data id, count): count inscriptions, each for the money of the
        /// item's quality and 1, 3 or 5 of material 20019 (CIsObject.GetMingKeNeedNum), up to the
        /// item's mingKeMax; each adds one to both values. Answered by ITEM_UPDATE_MINGKE: result
        /// (Msg_None when done), count, the new total (IcNewTransferUI.MingKeReturn).
        /// </summary>
        void Inscribe(ClientLink link, CG_CmdPacket req)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            ItemData item = role.FindItem(req.ReadInt());
            int heroId = req.ReadInt();
            int count = req.ReadSByte();
            ItemInfo info = item != null ? m_tables.FindItem(item.ItemId) : null;
            EToClientMsg err = EToClientMsg.Msg_None;
            int money = 0;
            int material = 0;
            if (info == null || !info.IsEquip || item.HeroDataId != Math.Max(0, heroId) || count < 1 || count > 10)
            {
                err = EToClientMsg.Msg_Err_NoObject;
            }
            else if (item.MingKe + count > info.MingKeMax)
            {
                err = EToClientMsg.Msg_Err_FullMingKe;
            }
            else
            {
                money = MingKeMoney[Math.Max(0, Math.Min(info.Quality - 1, MingKeMoney.Length - 1))] * count;
                material = (info.Quality <= (int)EIsQuality.EIS_Green ? 1 : info.Quality == (int)EIsQuality.EIS_Blue ? 3 : 5) * count;
                if (role.Money < money)
                {
                    err = EToClientMsg.Msg_Err_Gold;
                }
                else if (role.CountItem(MingKeMaterial) < material)
                {
                    err = EToClientMsg.Msg_Err_Item;
                }
            }
            CG_CmdPacket ret = ClientLink.Reply(1010);
            ret.WriteByte((int)EItemContainer.ITEM_PACK);
            ret.WriteByte(SMsgItem.ITEM_UPDATE_MINGKE);
            ret.WriteByte((int)err);
            if (err == EToClientMsg.Msg_None)
            {
                AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tongban, -money);
                TakeItem(link, role, MingKeMaterial, material);
                item.MingKe += count;
                item.Attr[2] += count;
                item.Attr[3] += count;
                ret.WriteByte(count);
                ret.WriteShort(item.MingKe);
            }
            link.Send(ret);
        }
    }
}
