// Stand-in of the game's scene server: the gem sockets of a hero's worn parts.
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>
        /// 1025 (servant data id, part, socket): 91 opens a locked socket for the equiphole row's
        /// gold at the row's hero level, 92 (gem object id) puts one gem of the gem container into an
        /// open socket, 93 takes it back. Answered on 1040 by LIFE_SKILL_RESULT_OPEN_GEM_SLOT /
        /// EQUIP_GEM / UNEQUIP_GEM (result, hero data id, part, socket[, gem item id]).
        /// </summary>
        void OnGem(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            int sub = req.ReadSByte();
            int reply;
            switch (sub)
            {
                case 91: reply = SMsgLifeSkill.LIFE_SKILL_RESULT_OPEN_GEM_SLOT; break;
                case IcGemEquipPanel.GEM_SUB_EQUIP: reply = SMsgLifeSkill.LIFE_SKILL_RESULT_EQUIP_GEM; break;
                case IcGemEquipPanel.GEM_SUB_UNEQUIP: reply = SMsgLifeSkill.LIFE_SKILL_RESULT_UNEQUIP_GEM; break;
                default:
                    ClientLink.Log(string.Format("scene: gem request {0} not handled", sub));
                    return;
            }
            HeroData hero = role != null ? role.FindHero(req.ReadInt()) : null;
            int part = req.ReadSByte();
            int socket = req.ReadSByte();
            int slot = part * 4 + socket;
            CG_CmdPacket ret = ClientLink.Reply(1040);
            ret.WriteByte(reply);
            if (hero == null || part < 0 || part >= (int)EEquipPart.EEP_Max || socket < 0 || socket >= 4)
            {
                ret.WriteByte((int)EToClientMsg.Msg_Err_Servant);
                link.Send(ret);
                return;
            }
            int gemId = 0;
            EToClientMsg err = EToClientMsg.Msg_Succes;
            if (sub == 91)
            {
                // equiphole: part, then needLevel, cost, equipType, needLvl (VIP) for each socket.
                int[] hole = m_tables.GemHoles.Find(p => p[0] == part);
                int needLevel = hole != null ? hole[1 + socket * 4] : 0;
                int cost = hole != null ? hole[2 + socket * 4] : 0;
                if (hero.Gems[slot] != -1)
                {
                    err = EToClientMsg.Msg_Err_Item;
                }
                else if (hero.Level < needLevel)
                {
                    err = EToClientMsg.Msg_Err_Lvl;
                }
                else if (role.Money < cost)
                {
                    err = EToClientMsg.Msg_Err_Gold;
                }
                else
                {
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tongban, -cost);
                    hero.Gems[slot] = 0;
                }
            }
            else if (sub == IcGemEquipPanel.GEM_SUB_EQUIP)
            {
                ItemData gem = role.FindItem(req.ReadInt());
                gemId = gem != null ? gem.ItemId : 0;
                if (gem == null || gem.HeroDataId != 0 || ContainerOf(gemId) != EItemContainer.ITEM_GEMS || hero.Gems[slot] < 0)
                {
                    err = EToClientMsg.Msg_Err_Item;
                }
                else
                {
                    // A gem already there goes back to the bag first.
                    if (hero.Gems[slot] > 0)
                    {
                        AddItem(role, hero.Gems[slot], 1, link);
                    }
                    TakeItem(link, role, gemId, 1);
                    hero.Gems[slot] = gemId;
                }
            }
            else if (sub == IcGemEquipPanel.GEM_SUB_UNEQUIP)
            {
                if (hero.Gems[slot] <= 0)
                {
                    err = EToClientMsg.Msg_Err_Item;
                }
                else
                {
                    AddItem(role, hero.Gems[slot], 1, link);
                    hero.Gems[slot] = 0;
                }
            }
            ret.WriteByte((int)err);
            if (err == EToClientMsg.Msg_Succes)
            {
                ret.WriteInt(hero.DataId);
                ret.WriteByte(part);
                ret.WriteByte(socket);
                if (sub == IcGemEquipPanel.GEM_SUB_EQUIP)
                {
                    ret.WriteShort(gemId);
                }
            }
            link.Send(ret);
        }

        /// <summary>Gems (EIS_Stuff_ATTR) stand in the client's gem container (CGemStoneManage), other items in the pack.</summary>
        EItemContainer ContainerOf(int itemId)
        {
            ItemInfo info = m_tables.FindItem(itemId);
            return info != null && info.Type == EIsType.EIS_Stuff_ATTR ? EItemContainer.ITEM_GEMS : EItemContainer.ITEM_PACK;
        }

        /// <summary>The gem container (1010 ITEM_GEMS): gem type (0 the whole list, 1 these added or
        /// replaced), count, then object id and data each.</summary>
        void SendGems(ClientLink link, List<ItemData> gems, int gemType)
        {
            CG_CmdPacket all = ClientLink.Reply(1010);
            all.WriteByte((int)EItemContainer.ITEM_GEMS);
            all.WriteByte(gemType);
            all.WriteShort(gems.Count);
            foreach (ItemData gem in gems)
            {
                all.WriteInt(gem.ObjectId);
                WriteItem(all, gem);
            }
            link.Send(all);
        }
    }
}
