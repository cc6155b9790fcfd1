// Stand-in of the game's scene server: the make panel's refining (polish, 1006 / 30) and the
// extra attributes of equipment that it raises.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>
        /// New equipment of blue quality and better gets one extra attribute per quality step above
        /// green, each a row of item/is_attr_* at a value from its least up to below its most.
        /// </summary>
        void RollEndAttrs(ItemData item, ItemInfo info)
        {
            for (int i = 0; i < Math.Min(CIsData.MAX_END_ATTR, info.Quality - (int)EIsQuality.EIS_Green) && m_tables.ObjectAttrs.Count > 0; i++)
            {
                int[] row = m_tables.ObjectAttrs[m_random.Next(m_tables.ObjectAttrs.Count)];
                item.EndAttrs.Add(new int[] { row[0], m_random.Next(row[4], Math.Max(row[4], row[5] - 1) + 1) });
            }
        }

        /// <summary>The client's own rules of polish experience (CIsObject) for an item of the tables.</summary>
        static CIsObject PolishProbe(ItemInfo info)
        {
            CIsObject probe = new CIsObject();
            probe.m_pItem = new CIsItem();
            probe.m_pItem.m_eType = info.Type;
            probe.m_pItem.m_iVNum0 = info.VNum0;
            probe.m_pItem.m_eQLvl = (EIsQuality)Math.Max(1, info.Quality);
            return probe;
        }

        /// <summary>
        /// 1006 / 30 (object id, hero data id, material count, each material's object id and count):
        /// takes the stones of item/polishedinfo for the item's part and quality and the materials;
        /// at the row's chance, raised by the materials' polish experience against the item's most
        /// (100 % when full), each extra attribute not at its most rises to a value up to it.
        /// Answered by ITEM_UPDATE_POLISHED: result (Msg_None when raised, Msg_Fail when the chance
        /// missed), then the object id and its data (IcNewPolishedUI.XiLianReturn).
        /// </summary>
        void Polish(ClientLink link, CG_CmdPacket req)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            ItemData item = role.FindItem(req.ReadInt());
            int heroId = req.ReadInt();
            int count = req.ReadSByte();
            bool known = true;
            Dictionary<ItemData, int> materials = new Dictionary<ItemData, int>();
            for (int i = 0; i < count; i++)
            {
                ItemData mat = role.FindItem(req.ReadInt());
                int num = req.ReadShort();
                if (mat == null || mat == item || mat.HeroDataId != 0 || num < 1 || num > mat.Count || materials.ContainsKey(mat))
                {
                    known = false;
                    continue;
                }
                materials[mat] = num;
            }
            ItemInfo info = item != null ? m_tables.FindItem(item.ItemId) : null;
            int[] row = info != null ? m_tables.Polished.Find(r => r.Length >= 5 && r[0] == (int)info.Part && r[1] == info.Quality) : null;
            EToClientMsg err = EToClientMsg.Msg_None;
            if (row == null || !known || item.HeroDataId != Math.Max(0, heroId))
            {
                err = EToClientMsg.Msg_Err_NoObject;
            }
            else if (item.EndAttrs.Count == 0)
            {
                err = EToClientMsg.Msg_Err_NoEndAttr;
            }
            else if (item.EndAttrs.TrueForAll(a => a[1] >= AttrMost(a[0])))
            {
                err = EToClientMsg.Msg_Err_FullEndAttr;
            }
            else if (role.CountItem(row[3]) < row[4])
            {
                err = EToClientMsg.Msg_Err_Item;
            }
            if (err == EToClientMsg.Msg_None)
            {
                TakeItem(link, role, row[3], row[4]);
                int exp = 0;
                foreach (KeyValuePair<ItemData, int> pair in materials)
                {
                    exp += PolishProbe(m_tables.FindItem(pair.Key.ItemId)).GetPolishedExp() * pair.Value;
                    TakeFrom(link, role, pair.Key, pair.Value);
                }
                int chance = Math.Min(100, row[2] + 100 * exp / PolishProbe(info).GetMaxPolishedExp());
                if (m_random.Next(100) < chance)
                {
                    foreach (int[] attr in item.EndAttrs.FindAll(a => a[1] < AttrMost(a[0])))
                    {
                        attr[1] = m_random.Next(attr[1] + 1, AttrMost(attr[0]) + 1);
                    }
                }
                else
                {
                    err = EToClientMsg.Msg_Fail;
                }
                ClientLink.Log(string.Format("scene: polish {0}: stones {1}x{2}, {3} materials, exp {4}, chance {5}%: {6}",
                    info.Name, row[3], row[4], materials.Count, exp, chance, err));
            }
            CG_CmdPacket ret = ClientLink.Reply(1010);
            ret.WriteByte((int)EItemContainer.ITEM_PACK);
            ret.WriteByte(SMsgItem.ITEM_UPDATE_POLISHED);
            ret.WriteByte((int)err);
            if (err == EToClientMsg.Msg_None)
            {
                ret.WriteInt(item.ObjectId);
                WriteItem(ret, item);
            }
            link.Send(ret);
            if (err == EToClientMsg.Msg_None || err == EToClientMsg.Msg_Fail)
            {
                AddHuoYue(link, role, EHuoYueType.HUOYUE_PolishedItem);
            }
        }

        /// <summary>The most value of an extra attribute (its is_attr row).</summary>
        int AttrMost(int id)
        {
            int[] row = m_tables.ObjectAttrs.Find(r => r[0] == id);
            return row != null ? row[5] : 0;
        }
    }
}
