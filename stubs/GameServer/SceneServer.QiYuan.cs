// Stand-in of the game's scene server: the hero fortune (qi yuan, ECmdGroup_Act /
// ERoleTypeSub_qiyuan: hero type id, 1 = paid with gems). Three free wishes a day (the tens digit of
// ESaveAttrIndex_Time_Act), or 50 diamonds a wish; a wish draws two values of 1 to 6 and adds them
// to the hero's favour. Answered on 1050 EVENT_EVEN_KITE (0, the two values; else an error code).
using System;

namespace GameServer
{
    public partial class SceneServer
    {
        const int QiYuanDayWishes = 3;
        const int QiYuanGemCost = 50;

        void OnAct(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            int sub = req.ReadSByte();
            if (sub != (int)ERoleTypeEx.ERoleTypeSub_qiyuan)
            {
                ClientLink.Log(string.Format("scene: act request {0} not handled", sub));
                return;
            }
            int typeId = req.ReadShort();
            bool gem = req.ReadSByte() == 1;
            CG_CmdPacket ret = ClientLink.Reply(1050);
            ret.WriteByte(SMsgEvent.EVENT_EVEN_KITE);

            HeroData hero = null;
            foreach (HeroData h in role.Heroes)
            {
                if (h.TypeId == typeId)
                {
                    hero = h;
                }
            }
            int data = role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Time_Act];
            int count = data % 100 / 10;
            EToClientMsg error = EToClientMsg.Msg_Succes;
            if (hero == null)
            {
                error = EToClientMsg.Msg_Err_Servant;
            }
            else if (gem && role.VipMoney < QiYuanGemCost)
            {
                error = EToClientMsg.Msg_Err_Gem;
            }
            else if (!gem && count >= QiYuanDayWishes)
            {
                error = EToClientMsg.Msg_Err_DayNoNum;
            }
            if (error != EToClientMsg.Msg_Succes)
            {
                ret.WriteByte((int)error);
                link.Send(ret);
                return;
            }
            if (gem)
            {
                role.VipMoney -= QiYuanGemCost;
                SendVipMoney(link, role);
            }
            else
            {
                role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Time_Act] = data / 100 * 100 + (count + 1) * 10 + data % 10;
                SendSaveAttr(link, role, ESaveAttrIndex.ESaveAttrIndex_Time_Act);
            }
            int first = m_random.Next(1, 7);
            int second = m_random.Next(1, 7);
            AddFavor(link, hero, first + second);
            ret.WriteByte(0);
            ret.WriteByte(first);
            ret.WriteByte(second);
            link.Send(ret);
        }
    }
}
