// Stand-in of the game's scene server: the equipment awakening of the equipment window's soul page
// (IcSoulUi.ClickSoul, 1226 / ENet_Item, EITEM_FIRE).
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>
        /// 1226 / EITEM_FIRE (target object id, count byte, the materials' object ids): the target
        /// is a strengthened item (data attribute 1 at least 1, as IcSoulUi.UpdateItem takes it),
        /// the materials are other bag equipment, each once, and they cost the gold of their
        /// qualities summed (IcSoulUi.AddMaterial). The gold is taken (EVENT_UPDATE_SAVE_ATTR) and
        /// the materials used up (1012). The client reads no item attribute for an awakening (its
        /// value is a const 0), so the target's data stays. A refusal is a tip (DUNGEON_C_ROB).
        /// </summary>
        void OnItem(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null || req.ReadSByte() != (int)ItemStruct.EItemSub.EITEM_FIRE)
            {
                return;
            }
            ItemData target = role.FindItem(req.ReadInt());
            int count = req.ReadSByte();
            List<ItemData> materials = new List<ItemData>();
            int cost = 0;
            for (int i = 0; i < count; i++)
            {
                ItemData material = role.FindItem(req.ReadInt());
                ItemInfo info = material != null ? m_tables.FindItem(material.ItemId) : null;
                if (info != null && info.IsEquip && material.HeroDataId == 0 && material != target && !materials.Contains(material))
                {
                    materials.Add(material);
                    cost += info.Quality;
                }
            }
            EToClientMsg err = EToClientMsg.Msg_Succes;
            if (target == null || target.Attr[1] < 1)
            {
                err = EToClientMsg.Msg_Err_NoObject;
            }
            else if (count < 1 || materials.Count != count)
            {
                err = EToClientMsg.Msg_Err_Item;
            }
            else if (role.Money < cost)
            {
                err = EToClientMsg.Msg_Err_Gold;
            }
            if (err != EToClientMsg.Msg_Succes)
            {
                ClientLink.Log(string.Format("scene: {0}'s awakening refused: {1}", role.Name, err));
                DungeonMessage(link, err);
                return;
            }
            AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tongban, -cost);
            foreach (ItemData material in materials)
            {
                TakeFrom(link, role, material, material.Count);
            }
            ClientLink.Log(string.Format("scene: {0} awakens item {1} with {2} materials for {3} gold",
                role.Name, target.ItemId, materials.Count, cost));
        }
    }
}
