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

    /// <summary>
    /// Asks the server how many mails wait.
    /// </summary>
    public void SendCheckHaveMail()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Takes the gift of one mail.
    /// </summary>
    public void ClickOneMail(int iId)
    {
        throw new System.NotImplementedException();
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
    }
}
