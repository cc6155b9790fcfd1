// Stand-in of the game's scene server: the mails (ENetModule_Main_Mail, EM_MailSubType). How many
// wait and the mails go on the login connection (2004 EVEN_MAIL_LEFT_UPDATE / EVEN_MAIL_LEFT_LOOK,
// IcMailDataManage.UpLiPin / ReceLiPin); taking one gives its gift here and answers on 1050
// EVENT_UPDATE_LIPIN (ReceGetLiPin). Also the stamina of the friends' gifts.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>Mail gifts 10000-10003: money, diamonds, stamina and seal stones (IcSlot.SetMailSlot).</summary>
        const int MailMoney = 10000;
        const int MailDiamonds = 10001;
        const int MailTiLi = 10002;
        const int MailFengMoShi = 10003;

        /// <summary>A new role's mails: a welcome letter, money and the first potion of the tables.</summary>
        void AddWelcomeMails(RoleData role)
        {
            m_store.AddMail(role, 0, 0, string.Format("Welcome, {0}! Open the guild, friends and mail from the city.", role.Name));
            m_store.AddMail(role, MailMoney, 5000, "A gift for your first steps: 5000 money.");
            ItemInfo potion = FirstItem(p => p.Type >= EIsType.EIS_Potion && p.Type <= EIsType.EIS_PET_ONE_HP_PER);
            if (potion != null)
            {
                m_store.AddMail(role, potion.Id, 3, "Three potions for the road.");
            }
        }

        /// <summary>Adds stamina to a role (and tells its client when it is online).</summary>
        public void AddTiLi(RoleData role, int value)
        {
            ClientLink link = FindLink(role.DataId);
            role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Tili] += value;
            if (link != null)
            {
                SendSaveAttr(link, role, ESaveAttrIndex.ESaveAttrIndex_Tili);
            }
        }

        /// <summary>EVEN_MAIL_LEFT_LOOK on the login connection: count, then id, gift, count, time, text.</summary>
        void SendMails(RoleData role)
        {
            CG_CmdPacket list = ClientLink.Reply(2004);
            list.WriteByte(SMsgEvent.EVEN_MAIL_LEFT_LOOK);
            list.WriteShort(role.Mails.Count);
            foreach (MailData mail in role.Mails)
            {
                list.WriteInt(mail.Id);
                list.WriteShort(mail.ItemId);
                list.WriteInt(mail.Count);
                list.WriteInt(mail.Time);
                list.WriteString(mail.Text);
            }
            Login.SendTo(role.DataId, list);
        }

        void OnMail(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            EM_MailSubType sub = (EM_MailSubType)req.ReadSByte();
            switch (sub)
            {
                case EM_MailSubType.EM_MailSubType_Check:
                    SendMailCount(role);
                    break;
                case EM_MailSubType.EM_MailSubType_Look:
                    SendMails(role);
                    break;
                case EM_MailSubType.EM_MailSubType_Take:
                    {
                        int id = req.ReadInt();
                        MailData mail = role.Mails.Find(p => p.Id == id);
                        if (mail == null)
                        {
                            SendMails(role);
                            break;
                        }
                        switch (mail.ItemId)
                        {
                            case 0:
                                break;
                            case MailMoney:
                                GiveAward(link, role, (int)EAwardType.eAward_Money, mail.Count);
                                break;
                            case MailDiamonds:
                                GiveAward(link, role, (int)EAwardType.eAward_YuanBao, mail.Count);
                                break;
                            case MailTiLi:
                                GiveAward(link, role, (int)EAwardType.eAward_TiLi, mail.Count);
                                break;
                            case MailFengMoShi:
                                GiveAward(link, role, (int)EAwardType.eAward_Feng_Stone, mail.Count);
                                break;
                            default:
                                if (!AddItem(role, mail.ItemId, mail.Count, link))
                                {
                                    // The bag is full (the client checks before asking): the mail stays.
                                    ClientLink.Log(string.Format("scene: {0}'s bag is full, mail {1} stays", role.Name, mail.Id));
                                    return;
                                }
                                break;
                        }
                        role.Mails.Remove(mail);
                        ClientLink.Log(string.Format("scene: {0} took mail {1} ({2} x{3})", role.Name, mail.Id, mail.ItemId, mail.Count));
                        CG_CmdPacket taken = ClientLink.Reply(1050);
                        taken.WriteByte(SMsgEvent.EVENT_UPDATE_LIPIN);
                        taken.WriteInt(mail.Id);
                        link.Send(taken);
                    }
                    break;
                default:
                    ClientLink.Log(string.Format("scene: unknown mail request {0}", (int)sub));
                    break;
            }
        }
    }
}
