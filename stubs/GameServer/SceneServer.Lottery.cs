// Stand-in of the game's scene server: the lottery (c_protocol.MAINTYPE_MAP, 1233). Sub 1 trades
// ten recruit tokens (GameDefine_Globe.ZHAOMUHUN_ITEMID) for ten soul stones of an owned hero of the
// recruit table (role/zhaomu), once for each exchange left today (the ones digit of save value
// EPlayerDayEx_Get); answered by 1050 / EVENT_EXCHANGE. Sub 2 draws heroes of the recruit table and
// sub 3 items of the item tables, one or ten: a single draw is free when its cooldown
// (EPlayerTime_Rand_Jiang / _Rand_Item) is over, else it costs the client's prices in diamonds.
// Answered by 1050 / EVENT_RAND_JIANG or EVENT_IMMED_JIANG: the count, then per award its type id
// and count (count 0: a hero of that type; else an item, sent as its negated id).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        const int FreeHeroDrawSeconds = 24 * 3600;
        const int FreeItemDrawSeconds = 10 * 60;
        const int ExchangeTokens = 10;
        /// <summary>Soul stones of one exchange, or of a hero drawn again.</summary>
        const int ExchangeStones = 10;
        public const int DayExchanges = 5;

        void OnLottery(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            int sub = req.ReadSByte();
            switch ((EClientToChar)sub)
            {
                case EClientToChar.ECToC_CommonMisc:
                    Exchange(link, role, req.ReadShort(), req.ReadShort());
                    break;
                case EClientToChar.ECToC_RandJiang:
                    Draw(link, role, req.ReadSByte() == (int)eRandJiangType.ERandJiangType_Ten, true);
                    break;
                case EClientToChar.ECToC_RandItem:
                    Draw(link, role, req.ReadSByte() == (int)eRandItemType.ERandItemType_Ten, false);
                    break;
                default:
                    ClientLink.Log(string.Format("scene: lottery request {0} not handled", sub));
                    break;
            }
        }

        void Exchange(ClientLink link, RoleData role, int heroType, int tokens)
        {
            int index = (int)EPlayerDayEx.EPlayerDayEx_Get;
            int left = role.SaveAttr[index] % 10;
            int stone;
            if (tokens != ExchangeTokens || left < 1 || !m_tables.HeroDebris.TryGetValue(heroType, out stone)
                || role.Heroes.Find(p => p.TypeId == heroType) == null || !TakeItem(link, role, GameDefine_Globe.ZHAOMUHUN_ITEMID, tokens))
            {
                ClientLink.Log(string.Format("scene: exchange of {0} tokens for hero {1} refused", tokens, heroType));
            }
            else
            {
                AddItem(role, stone, ExchangeStones, link);
                role.SaveAttr[index] -= 1;
                SendSaveAttr(link, role, (ESaveAttrIndex)index);
            }
            CG_CmdPacket ret = ClientLink.Reply(1050);
            ret.WriteByte(SMsgEvent.EVENT_EXCHANGE);
            link.Send(ret);
        }

        void Draw(ClientLink link, RoleData role, bool ten, bool hero)
        {
            int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            EPlayerTime timer = hero ? EPlayerTime.EPlayerTime_Rand_Jiang : EPlayerTime.EPlayerTime_Rand_Item;
            bool free = !ten && role.DownTime[(int)timer] <= now;
            int price = hero ? (ten ? GameDefine_Globe.iJiangPrice10 : GameDefine_Globe.iJiangPrice)
                : (ten ? GameDefine_Globe.iItemJiangPrice10 : GameDefine_Globe.iItemJiangPrice);
            int count = ten ? 10 : 1;
            List<int> pool = hero ? new List<int>(m_tables.HeroDebris.Keys) : ItemPool();
            if (pool.Count == 0 || (!free && role.VipMoney < price) || (!hero && role.Bag().Count + count > BagSlots))
            {
                ClientLink.Log(string.Format("scene: draw of {0} refused", count));
                return;
            }
            if (free)
            {
                role.DownTime[(int)timer] = now + (hero ? FreeHeroDrawSeconds : FreeItemDrawSeconds);
                CG_CmdPacket time = ClientLink.Reply(1050);
                time.WriteByte(SMsgEvent.EVENT_UPDATE_DOWNTIME);
                time.WriteByte((int)timer);
                time.WriteInt(role.DownTime[(int)timer]);
                link.Send(time);
            }
            else
            {
                role.VipMoney -= price;
                SendVipMoney(link, role);
            }
            CG_CmdPacket ret = ClientLink.Reply(1050);
            ret.WriteByte(hero ? SMsgEvent.EVENT_RAND_JIANG : SMsgEvent.EVENT_IMMED_JIANG);
            ret.WriteByte(count);
            for (int i = 0; i < count; i++)
            {
                int drawn = pool[m_random.Next(pool.Count)];
                if (hero && role.Heroes.Find(p => p.TypeId == drawn) == null)
                {
                    GiveAward(link, role, (int)EAwardType.eAward_Hero, drawn);
                    // The seven-day activity's mark of a hero got.
                    role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Huodong_State] |= (int)EHuoDongStateType.EHuoDongState_7_HuoYue_Hero;
                    SendSaveAttr(link, role, ESaveAttrIndex.ESaveAttrIndex_Huodong_State);
                    ret.WriteShort(drawn);
                    ret.WriteShort(0);
                    continue;
                }
                // A hero drawn again comes as its soul stones.
                int itemId = hero ? m_tables.HeroDebris[drawn] : drawn;
                int num = hero ? ExchangeStones : 1;
                AddItem(role, itemId, num, link);
                ret.WriteShort(-itemId);
                ret.WriteShort(num);
            }
            link.Send(ret);
            ClientLink.Log(string.Format("scene: {0} draws {1} {2} ({3}), {4} diamonds left", role.Name, count, hero ? "hero" : "item",
                free ? "free" : price + " diamonds", role.VipMoney));
        }

        /// <summary>The items an item draw gives: those of the item tables that are neither equipment nor fragments.</summary>
        List<int> ItemPool()
        {
            List<int> pool = new List<int>();
            foreach (ItemInfo info in m_tables.Items.Values)
            {
                if (!info.IsEquip && info.Type != EIsType.EIS_ITEM_DEBRIS && info.Type != EIsType.EIS_SEVANT_DEBRIS)
                {
                    pool.Add(info.Id);
                }
            }
            pool.Sort();
            return pool;
        }

        /// <summary>EVENT_UPDATE_DOWNTIME with index -1: every cooldown of the role, for entering the scene.</summary>
        void SendDownTimes(ClientLink link, RoleData role)
        {
            CG_CmdPacket time = ClientLink.Reply(1050);
            time.WriteByte(SMsgEvent.EVENT_UPDATE_DOWNTIME);
            time.WriteByte(-1);
            foreach (int end in role.DownTime)
            {
                time.WriteInt(end);
            }
            link.Send(time);
        }
    }
}
