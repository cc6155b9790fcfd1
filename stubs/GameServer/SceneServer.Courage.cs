// Stand-in of the game's scene server: the courage sea (CG_SHENGYUAN_ACTION / EAT_Courage_Restart,
// 1 = bought). A restart sets the current stage (ESaveAttrIndex_CourageInfo % 1000) back to 0 and
// keeps the highest (/ 1000); the first is free (it sets ESaveAttrState_CourageSea), later ones cost
// 50 diamonds doubled for each bought before. Answered on 977
// EVENT_CHALLENGE_SEA_DUNGEON_FREE_RESET_VALUE (0 or an error code).
// A stage's clear (its courage row's map, the next stage) moves the voyage on and pays the row's
// awards; the stage's map deals four cards (its award items, as many of each as the stars won),
// and ECmdGroup_Activity / EActSubCmd_ScoreCard draws one of them at random for the card tapped.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        const int CourageRestartCost = 50;

        void OnShengYuan(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            int sub = req.ReadSByte();
            if (sub != (int)ActivityActionType.EAT_Courage_Restart)
            {
                ClientLink.Log(string.Format("scene: courage sea request {0} not handled", sub));
                return;
            }
            bool buy = req.ReadSByte() == 1;
            CG_CmdPacket ret = ClientLink.Reply(977);
            ret.WriteByte(SMsgNew_2_Event.EVENT_CHALLENGE_SEA_DUNGEON_FREE_RESET_VALUE);
            int info = role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_CourageInfo];
            int state = role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_State_Save];
            bool freeUsed = (state & (int)ESaveAttrStateType.ESaveAttrState_CourageSea) != 0;
            int cost = CourageRestartCost << Math.Min(role.CourageBuyRestarts, 20);
            EToClientMsg error = EToClientMsg.Msg_Succes;
            if (info % 1000 < 1)
            {
                error = EToClientMsg.Msg_Err_NeverRestart;
            }
            else if (freeUsed && !buy)
            {
                error = EToClientMsg.Msg_Err_DayNoNum;
            }
            else if (freeUsed && role.VipMoney < cost)
            {
                error = EToClientMsg.Msg_Err_Gem;
            }
            if (error != EToClientMsg.Msg_Succes)
            {
                ret.WriteByte((int)error);
                link.Send(ret);
                return;
            }
            if (freeUsed)
            {
                role.VipMoney -= cost;
                role.CourageBuyRestarts++;
                SendVipMoney(link, role);
            }
            else
            {
                role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_State_Save] = state | (int)ESaveAttrStateType.ESaveAttrState_CourageSea;
                SendSaveAttr(link, role, ESaveAttrIndex.ESaveAttrIndex_State_Save);
            }
            role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_CourageInfo] = info / 1000 * 1000;
            SendSaveAttr(link, role, ESaveAttrIndex.ESaveAttrIndex_CourageInfo);
            ret.WriteByte((int)EToClientMsg.Msg_Succes);
            link.Send(ret);
        }

        Dictionary<int, int[]> m_courages;

        /// <summary>
        /// A courage-sea map cleared: when it is the stage after the current one the voyage moves
        /// on (current = the stage, highest kept) and the row's awards are paid; then the map's
        /// award items are dealt as cards (DUNGEON_RESULT_INIT_CARD: map id, count, four cards of
        /// item id and number).
        /// </summary>
        void SettleCourage(ClientLink link, RoleData role, MapInfo map, int stars)
        {
            m_courages = m_courages ?? m_tables.IntRows("otherdata/attrres/courage");
            int info = role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_CourageInfo];
            foreach (KeyValuePair<int, int[]> row in m_courages)
            {
                // Past the key: open level, map, x, y, z, four award type and value pairs.
                if (row.Value.Length < 13 || row.Value[1] != map.Id || row.Key != info % 1000 + 1)
                {
                    continue;
                }
                info = Math.Max(info / 1000, row.Key) * 1000 + row.Key;
                role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_CourageInfo] = info;
                SendSaveAttr(link, role, ESaveAttrIndex.ESaveAttrIndex_CourageInfo);
                for (int i = 5; i + 1 < 13; i += 2)
                {
                    if (row.Value[i] != 0 && row.Value[i + 1] > 0)
                    {
                        GiveAward(link, role, row.Value[i], row.Value[i + 1]);
                    }
                }
                ClientLink.Log(string.Format("scene: {0} reaches courage stage {1}", role.Name, row.Key));
                break;
            }
            int[] cards = new int[8];
            int count = 0;
            foreach (int item in map.AwardItems)
            {
                if (item > 0 && count < 4 && m_tables.Items.ContainsKey(item))
                {
                    cards[count * 2] = item;
                    cards[count * 2 + 1] = Math.Max(1, stars);
                    count++;
                }
            }
            role.Dungeon.Cards = count > 0 ? cards : null;
            role.Dungeon.CardDrawn = false;
            CG_CmdPacket deal = ClientLink.Reply(1115);
            deal.WriteByte(SMsgDungeon.DUNGEON_RESULT_INIT_CARD);
            deal.WriteShort(map.Id);
            deal.WriteByte(count);
            if (count > 0)
            {
                for (int i = 0; i < 4; i++)
                {
                    deal.WriteShort(cards[i * 2]);
                    if (cards[i * 2] > 0)
                    {
                        deal.WriteShort(cards[i * 2 + 1]);
                    }
                }
            }
            link.Send(deal);
        }

        /// <summary>
        /// ECmdGroup_Activity / EActSubCmd_ScoreCard (position tapped): one of the dealt cards,
        /// drawn at random, turns up at that position and goes to the bag. Answered by
        /// DUNGEON_RESULT_CARD (1, the position, the number won, then the four positions' item and
        /// number) or the error (no cards dealt on this map: Msg_Err_CardEmpty; drawn already:
        /// Msg_Err_AlreadyCard), then DUNGEON_RESULT_STAR_VALUE (map id, the stage's stars).
        /// </summary>
        void OnCourageCard(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            int sub = req.ReadSByte();
            if (role == null || sub != (int)EActSubCmd.EActSubCmd_ScoreCard)
            {
                ClientLink.Log(string.Format("scene: activity request {0} not handled", sub));
                return;
            }
            int index = req.ReadSByte();
            int[] cards = role.Dungeon.MapId != 0 ? role.Dungeon.Cards : null;
            CG_CmdPacket ret = ClientLink.Reply(1115);
            ret.WriteByte(SMsgDungeon.DUNGEON_RESULT_CARD);
            EToClientMsg error = EToClientMsg.Msg_Succes;
            if (cards == null)
            {
                error = EToClientMsg.Msg_Err_CardEmpty;
            }
            else if (role.Dungeon.CardDrawn)
            {
                error = EToClientMsg.Msg_Err_AlreadyCard;
            }
            else if (index < 0 || index >= 4)
            {
                error = EToClientMsg.Msg_Fail;
            }
            if (error != EToClientMsg.Msg_Succes)
            {
                ret.WriteByte((int)error);
                link.Send(ret);
                ClientLink.Log(string.Format("scene: {0}'s card draw refused: {1}", role.Name, error));
                return;
            }
            // The cards in a random order; the first dealt one of them is drawn and changes place
            // with the card at the tapped position.
            List<int> order = new List<int> { 0, 1, 2, 3 };
            for (int i = order.Count - 1; i > 0; i--)
            {
                int k = m_random.Next(i + 1);
                int swap = order[i];
                order[i] = order[k];
                order[k] = swap;
            }
            int won = order.FindIndex(p => cards[p * 2] > 0);
            int drawn = order[won];
            order[won] = order[index];
            order[index] = drawn;
            int item = cards[drawn * 2];
            int num = cards[drawn * 2 + 1];
            role.Dungeon.CardDrawn = true;
            AddItem(role, item, num, link);
            ret.WriteByte(1);
            ret.WriteByte(index);
            ret.WriteByte(num);
            ret.WriteShort(order.Count);
            foreach (int p in order)
            {
                ret.WriteShort(cards[p * 2]);
                ret.WriteShort(cards[p * 2 + 1]);
            }
            link.Send(ret);
            ClientLink.Log(string.Format("scene: {0} draws card {1} on map {2}: item {3} x{4}", role.Name, index, role.Dungeon.MapId, item, num));

            int stars;
            role.Dungeons.TryGetValue(role.Dungeon.MapId, out stars);
            CG_CmdPacket end = ClientLink.Reply(1115);
            end.WriteByte(SMsgDungeon.DUNGEON_RESULT_STAR_VALUE);
            end.WriteShort(role.Dungeon.MapId);
            end.WriteByte(stars);
            link.Send(end);
        }
    }
}
