/*
 * Shows one friend-request message with accept and refuse buttons. UpdateInfo stores the message
 * and fills its time and text. Either button sends the reply for the stored target id through the
 * sociality data, removes that message from its friend-message list, and asks the mail panel to
 * rebuild all friend mail.
 */
using System.Collections.Generic;

using UnityEngine;

public class IcMailFriend : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Agreen;
    [SerializeField]
    private GameObject m_Refuse;
    [SerializeField]
    private UILabel m_info;
    [SerializeField]
    private UILabel m_time;
    private strFriendMsg m_pInfo;

    void Start()
    {
        if (null != m_Agreen)
        {
            UIEventListener.Get(m_Agreen, -1).onClick = OnAgreenClick;
        }

        if (null != m_Refuse)
        {
            UIEventListener.Get(m_Refuse, -1).onClick = OnRefuseClick;
        }
    }

    public void UpdateInfo(strFriendMsg pInfo)
    {
        // A null message keeps the previous one, so the buttons still act on it.
        if (pInfo == null)
        {
			return;
		}

        m_pInfo = pInfo;

        m_time.text = CUtil.GetStringSystemTime(pInfo.m_iDoTime);
        m_info.text = pInfo.m_strInfo;
    }

    public void OnAgreenClick(GameObject go)
    {
        IcSocialityData pSociData = CGameWorld.GetSocialityData();
        if (pSociData != null && m_pInfo != null)		
        {
            pSociData.SendQingQiuReplay(m_pInfo.m_iTarId, true);
            pSociData.m_oFriendMsg.Remove(m_pInfo);
        }
        // The refresh runs even when nothing was sent, for example before any UpdateInfo call.
        IcCommonUIManager.Instance.MailPanelManage.UpdateAllFriendMail();
    }

    public void OnRefuseClick(GameObject go)
    {
        IcSocialityData pSociData = CGameWorld.GetSocialityData();
        if (pSociData != null && m_pInfo != null)
        {
            pSociData.SendQingQiuReplay(m_pInfo.m_iTarId, false);
            pSociData.m_oFriendMsg.Remove(m_pInfo);
        }
        IcCommonUIManager.Instance.MailPanelManage.UpdateAllFriendMail();
    }
}
