/// <summary>
/// Sub ids of ENetModule.ENetModule_Main_Mail on the scene server: how many mails wait and the
/// mails (answered on 2004, EVEN_MAIL_LEFT_UPDATE and EVEN_MAIL_LEFT_LOOK), and taking one
/// (answered on 1050, EVENT_UPDATE_LIPIN).
/// </summary>
public enum EM_MailSubType
{
    EM_MailSubType_Check = 1,
    EM_MailSubType_Look = 2,
    EM_MailSubType_Take = 3,
}
