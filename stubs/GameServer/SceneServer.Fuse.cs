// Stand-in of the game's scene server: the wing fusion of the make panel (1227 / eMapCreature_Fuse).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>The most stars a fused wing reaches (the five stars IcFuseSelect shows).</summary>
        const int FuseMaxStar = 5;

        /// <summary>
        /// 1227 / eMapCreature_Fuse (main wing object id, count byte, the material wings' object ids):
        /// the material wings of the bag are used up; each gives the main wing one star and its own
        /// stars, up to five, and each star adds a tenth of the wing's base values. Answered by 1048
        /// DO_ITEM_GET_COMPOUND: result, then the main wing's object id, stars and values 2 and 3.
        /// </summary>
        void OnFuse(ClientLink link, RoleData role, CG_CmdPacket req)
        {
            ItemData main = role.FindItem(req.ReadInt());
            int count = req.ReadSByte();
            List<ItemData> materials = new List<ItemData>();
            for (int i = 0; i < count; i++)
            {
                ItemData material = role.FindItem(req.ReadInt());
                if (material != null && material != main && !materials.Contains(material) && IsBagWing(material))
                {
                    materials.Add(material);
                }
            }
            EToClientMsg err = EToClientMsg.Msg_Succes;
            if (main == null || !IsBagWing(main))
            {
                err = EToClientMsg.Msg_Err_NoObject;
            }
            else if (main.Attr[7] >= FuseMaxStar)
            {
                err = EToClientMsg.Msg_Err_FullStar;
            }
            else if (materials.Count == 0 || materials.Count != count)
            {
                err = EToClientMsg.Msg_Err_Item;
            }
            CG_CmdPacket ret = ClientLink.Reply(1048);
            ret.WriteByte(SMsgDoItem.DO_ITEM_GET_COMPOUND);
            ret.WriteByte((int)err);
            if (err != EToClientMsg.Msg_Succes)
            {
                link.Send(ret);
                return;
            }
            int star = main.Attr[7];
            foreach (ItemData material in materials)
            {
                star += 1 + material.Attr[7];
                TakeFrom(link, role, material, material.Count);
            }
            star = Math.Min(FuseMaxStar, star);
            ItemInfo info = m_tables.FindItem(main.ItemId);
            main.Attr[2] += info.Attr1 * (star - main.Attr[7]) / 10;
            main.Attr[3] += info.Attr2 * (star - main.Attr[7]) / 10;
            main.Attr[7] = star;
            ret.WriteInt(main.ObjectId);
            ret.WriteByte(star);
            ret.WriteInt(main.Attr[2]);
            ret.WriteInt(main.Attr[3]);
            link.Send(ret);
        }

        bool IsBagWing(ItemData item)
        {
            ItemInfo info = m_tables.FindItem(item.ItemId);
            return item.HeroDataId == 0 && info != null && info.Type == EIsType.EIS_Wing;
        }
    }
}
