// Stand-in of the game's scene server: the black markets (IcActivityYuanZhengShopUI: the seal,
// guild and courage pages of the shop, and the expedition's). A market of type T (EHeiShiType)
// sells the vipshop rows whose page is T, at most hs_set's goods count of them, picked again when
// hs_set's refresh time has passed or a refresh is paid; it is paid in hs_set's currency
// (CoinType), each row bought at most its VIP-0 limit. Requests on 1030 (_PacketInfo.ASKROLE):
// -70 the list (type), -72 a refresh (type, 1 = diamonds / 0 = gold), -71 and 40 (GM_DBF_DIY)
// a purchase (type, row index), as is ENet_Feature / EFEATURE_SHOP_BUY. Answered on 1050 by
// EVEN_BLACK_STORE (the list as IcYuanZhengShopDataManager.ReadUpdateYZShop reads it),
// EVEN_BLACK_STORE_RET (0 = refreshed) and EVEN_BUY_BLACK_STORE (row index, times bought).
using System;
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>The goods of one black market of a role, when they were picked and how many of each were bought.</summary>
    public class MarketState
    {
        public int RefreshTime;
        public List<ShopEntry> Goods = new List<ShopEntry>();
        public List<int> Bought = new List<int>();
    }

    public partial class SceneServer
    {
        void OnFeature(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            int sub = req.ReadSByte();
            if (sub != (int)FeatureStruct.EFeatureSub.EFEATURE_SHOP_BUY)
            {
                ClientLink.Log(string.Format("scene: feature request {0} not handled", sub));
                return;
            }
            OnMarket(link, -71, req);
        }

        void OnMarket(ClientLink link, int sub, CG_CmdPacket req)
        {
            RoleData role = link.Role;
            int type = req.ReadShort();
            int[] market;
            if (role == null || !m_tables.Markets.TryGetValue(type, out market))
            {
                ClientLink.Log(string.Format("scene: no black market of type {0}", type));
                return;
            }
            int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            MarketState state;
            if (!role.Markets.TryGetValue(type, out state) || (market[0] > 0 && now - state.RefreshTime >= market[0]))
            {
                state = PickGoods(role, type, market, now);
            }
            if (sub == -72)
            {
                bool gem = req.ReadSByte() == 1;
                int price = gem ? market[2] : market[1];
                int coin = (int)(gem ? CoinType.ECT_ZhuanShi : CoinType.ECT_JingBi);
                bool ok = CoinBalance(role, coin) >= price;
                if (ok)
                {
                    PayCoin(link, role, coin, price);
                    state = PickGoods(role, type, market, now);
                }
                CG_CmdPacket ret = ClientLink.Reply(1050);
                ret.WriteByte(SMsgEvent.EVEN_BLACK_STORE_RET);
                ret.WriteByte(ok ? 0 : 1);
                link.Send(ret);
            }
            else if (sub != -70)
            {
                BuyGoods(link, role, state, market[4], req.ReadByte());
                return;
            }
            CG_CmdPacket list = ClientLink.Reply(1050);
            list.WriteByte(SMsgEvent.EVEN_BLACK_STORE);
            list.WriteInt(state.RefreshTime);
            list.WriteByte(state.Goods.Count);
            for (int i = 0; i < state.Goods.Count; i++)
            {
                ShopEntry entry = state.Goods[i];
                list.WriteShort(-entry.ItemId);
                list.WriteInt(entry.Num);
                list.WriteInt(entry.NeedMoney);
                list.WriteByte(market[4]);
                list.WriteShort(entry.Limit);
                list.WriteShort(state.Bought[i]);
            }
            link.Send(list);
        }

        MarketState PickGoods(RoleData role, int type, int[] market, int now)
        {
            List<ShopEntry> rows = m_tables.Shop.FindAll(p => p.Page == type && p.ItemId < 0);
            MarketState state = new MarketState();
            state.RefreshTime = now;
            while (rows.Count > 0 && state.Goods.Count < market[3])
            {
                int pick = m_random.Next(rows.Count);
                state.Goods.Add(rows[pick]);
                state.Bought.Add(0);
                rows.RemoveAt(pick);
            }
            state.Goods.Sort((a, b) => a.Index.CompareTo(b.Index));
            role.Markets[type] = state;
            return state;
        }

        void BuyGoods(ClientLink link, RoleData role, MarketState state, int coin, int index)
        {
            ShopEntry entry = index < state.Goods.Count ? state.Goods[index] : null;
            if (entry == null || state.Bought[index] >= entry.Limit || CoinBalance(role, coin) < entry.NeedMoney
                || !FreeSlots(role, -entry.ItemId, entry.Num))
            {
                ClientLink.Log(string.Format("scene: black market purchase {0} refused", index));
                return;
            }
            PayCoin(link, role, coin, entry.NeedMoney);
            AddItem(role, -entry.ItemId, entry.Num, link);
            state.Bought[index]++;
            ClientLink.Log(string.Format("scene: {0} buys {1} x{2} for {3} (currency {4}, {5} left)", role.Name, -entry.ItemId, entry.Num,
                entry.NeedMoney, (CoinType)coin, CoinBalance(role, coin)));
            CG_CmdPacket ret = ClientLink.Reply(1050);
            ret.WriteByte(SMsgEvent.EVEN_BUY_BLACK_STORE);
            ret.WriteByte(index);
            ret.WriteShort(state.Bought[index]);
            link.Send(ret);
        }

        /// <summary>The save value that holds a currency (CoinType); diamonds are apart (-1).</summary>
        static ESaveAttrIndex CoinIndex(int coin)
        {
            switch ((CoinType)coin)
            {
                case CoinType.ECT_JingBi: return ESaveAttrIndex.ESaveAttrIndex_Tongban;
                case CoinType.ECT_FengMoShi: return ESaveAttrIndex.ESaveAttrIndex_FengMoShi;
                case CoinType.ECT_GongXian: return ESaveAttrIndex.ESaveAttrIndex_GongXian;
                case CoinType.ECT_YongQiZhi: return ESaveAttrIndex.ESaveAttrIndex_Courage;
                case CoinType.ECT_RongYuZhi: return ESaveAttrIndex.ESaveAttrIndex_Credits;
            }
            return (ESaveAttrIndex)(-1);
        }

        static int CoinBalance(RoleData role, int coin)
        {
            ESaveAttrIndex index = CoinIndex(coin);
            return index < 0 ? role.VipMoney : role.SaveAttr[(int)index];
        }

        void PayCoin(ClientLink link, RoleData role, int coin, int cost)
        {
            ESaveAttrIndex index = CoinIndex(coin);
            if (index >= 0)
            {
                AddSave(link, role, index, -cost);
                return;
            }
            role.VipMoney -= cost;
            SendVipMoney(link, role);
        }
    }
}
