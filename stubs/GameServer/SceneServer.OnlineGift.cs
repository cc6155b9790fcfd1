// Stand-in of the game's scene server: the online-time gifts (onlinelibao: four award pairs and
// the seconds to wait, counted from the last gift taken) and the growth plan of the operations
// activity (EAppMsgType_OperationActivity SOT_OnlineGift / SOT_GrowthPlan, answered on 1050
// EVENT_ONLINE_GIFT / EVENT_GROWTH_PLAN).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        class OnlineGift
        {
            public int[] Type = new int[4];
            public int[] Value = new int[4];
            public int NeedSeconds;
        }

        List<OnlineGift> m_onlineGifts;

        List<OnlineGift> OnlineGifts()
        {
            if (m_onlineGifts != null)
            {
                return m_onlineGifts;
            }
            m_onlineGifts = new List<OnlineGift>();
            IcCSVFile csv = m_tables.Open("otherdata/attrres/onlinelibao");
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return m_onlineGifts;
            }
            for (int i = 0; i < count; i++)
            {
                OnlineGift gift = new OnlineGift();
                int v;
                for (int j = 0; j < 4; j++)
                {
                    csv.TextGetInt(out v, IcCSVFile.NEXTWORD);
                    gift.Type[j] = v;
                    csv.TextGetInt(out v, IcCSVFile.NEXTWORD);
                    gift.Value[j] = v;
                }
                csv.TextGetInt(out v, IcCSVFile.NEXTWORD);
                gift.NeedSeconds = v;
                m_onlineGifts.Add(gift);
                csv.NextLine();
            }
            return m_onlineGifts;
        }

        static int UnixNow()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// SOT_OnlineGift (gift index): the gift waited for, once its time has passed; then the
        /// next one starts counting. Answer: 1, the new start time and index; else 0.
        /// </summary>
        void OnOnlineGift(ClientLink link, RoleData role, CG_CmdPacket req)
        {
            int index = req.ReadSByte();
            List<OnlineGift> gifts = OnlineGifts();
            CG_CmdPacket ret = ClientLink.Reply(1050);
            ret.WriteByte(SMsgEvent.EVENT_ONLINE_GIFT);
            if (index != role.OnlineGiftIndex || index < 0 || index >= gifts.Count
                || UnixNow() - role.OnlineGiftTime < gifts[index].NeedSeconds)
            {
                ret.WriteByte(0);
                link.Send(ret);
                return;
            }
            OnlineGift gift = gifts[index];
            for (int j = 0; j < 4; j++)
            {
                if (gift.Type[j] != 0 && gift.Value[j] > 0)
                {
                    GiveAward(link, role, gift.Type[j], gift.Value[j]);
                }
            }
            role.OnlineGiftIndex = index + 1;
            role.OnlineGiftTime = UnixNow();
            ret.WriteByte(1);
            ret.WriteInt(role.OnlineGiftTime);
            ret.WriteByte(role.OnlineGiftIndex);
            link.Send(ret);
        }

        /// <summary>
        /// SOT_GrowthPlan (step index): a step is given only to a role that bought the plan; the
        /// plan is not sold here (no charge is ever paid), so the answer is 0.
        /// </summary>
        void OnGrowthPlan(ClientLink link, RoleData role, CG_CmdPacket req)
        {
            req.ReadSByte();
            CG_CmdPacket ret = ClientLink.Reply(1050);
            ret.WriteByte(SMsgEvent.EVENT_GROWTH_PLAN);
            ret.WriteByte(0);
            link.Send(ret);
        }
    }
}
