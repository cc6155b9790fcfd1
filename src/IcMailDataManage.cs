using System.Collections.Generic;

/// <summary>
/// The gift mails waiting for the main role and how many there are.
/// </summary>
public class IcMailDataManage
{
    List<stMailInfo> m_oMails = new List<stMailInfo>();
    int m_iLeftNum;

    public void ClearAll()
    {
        m_oMails.Clear();
        m_iLeftNum = 0;
    }

    public List<stMailInfo> GetAllMail()
    {
        return m_oMails;
    }

    /// <summary>
    /// A new mail request on the scene connection, its sub id written; null when there is no
    /// connection.
    /// </summary>
    static CNet BeginSend(EM_MailSubType eType, out CG_CmdPacket pPacket)
    {
        pPacket = null;
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null)
        {
            return null;
        }
        pPacket = pNet.BeginWrite();
        if (pPacket == null)
        {
            return null;
        }
        pPacket.WriteShort((short)ENetModule.ENetModule_Main_Mail);
        pPacket.WriteByte((sbyte)eType);
        return pNet;
    }

    /// <summary>
    /// Asks the server how many mails wait (answered by UpLiPin).
    /// </summary>
    public void SendCheckHaveMail()
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_MailSubType.EM_MailSubType_Check, out pPacket);
        if (pNet != null)
        {
            pNet.Send(pPacket);
        }
    }

    /// <summary>
    /// Asks for the mails themselves (answered by ReceLiPin).
    /// </summary>
    public void SendLookMail()
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_MailSubType.EM_MailSubType_Look, out pPacket);
        if (pNet != null)
        {
            pNet.Send(pPacket);
        }
    }

    /// <summary>
    /// Takes the gift of one mail (a mail without one is just read and goes); answered by
    /// ReceGetLiPin.
    /// </summary>
    public void ClickOneMail(int iId)
    {
        CG_CmdPacket pPacket;
        CNet pNet = BeginSend(EM_MailSubType.EM_MailSubType_Take, out pPacket);
        if (pNet != null)
        {
            pPacket.WriteInt(iId);
            pNet.Send(pPacket);
        }
    }

    public void ShowMail()
    {
        IcCommonUIManager.Instance.ShowWindow("mailpanel");
    }

    void UpdateMailButton()
    {
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.ShowMailButton(m_iLeftNum > 0);
        }
    }

    /// <summary>
    /// Number of mails waiting (short).
    /// </summary>
    public void UpLiPin(CG_CmdPacket pPacket)
    {
        m_iLeftNum = pPacket.ReadShort();
        UpdateMailButton();
    }

    /// <summary>
    /// The mails: a short count, then per mail its id (int), item id (short), count and time
    /// (ints) and text.
    /// </summary>
    public void ReceLiPin(CG_CmdPacket pPacket)
    {
        m_oMails.Clear();
        short iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            stMailInfo pInfo = new stMailInfo();
            pInfo.m_iId = pPacket.ReadInt();
            pInfo.m_iItemId = pPacket.ReadShort();
            pInfo.m_iItemNum = pPacket.ReadInt();
            pInfo.m_iTime = pPacket.ReadInt();
            pInfo.m_szInfo = pPacket.ReadString();
            m_oMails.Add(pInfo);
        }
        m_iLeftNum = m_oMails.Count;
        UpdateMailButton();
        UpdateMailPanel();
    }

    /// <summary>
    /// A mail's gift was taken: its id (int).
    /// </summary>
    public void ReceGetLiPin(CG_CmdPacket pPacket)
    {
        int iId = pPacket.ReadInt();
        m_oMails.RemoveAll(p => p.m_iId == iId);
        m_iLeftNum = System.Math.Max(0, m_iLeftNum - 1);
        UpdateMailButton();
        UpdateMailPanel();
    }

    void UpdateMailPanel()
    {
        if (IcCommonUIManager.Instance.MailPanelManage != null)
        {
            IcCommonUIManager.Instance.MailPanelManage.UpdateAllMail();
        }
    }
}
