using UnityEngine;

/// <summary>
/// One player in the friend panel's lists. Its button does what the list is for: give stamina to
/// a friend, ask a recommended player to be friends, take the stamina a friend gave, or take a
/// player off the black list. A click on the entry opens the friend menu.
/// </summary>
public class IcFriendItemUI : MonoBehaviour
{
    [SerializeField]
    private IcSlot m_slot = null;
    [SerializeField]
    private UILabel m_name = null;
    [SerializeField]
    private UILabel m_info = null;
    [SerializeField]
    private GameObject m_button = null;
    [SerializeField]
    private UILabel m_buttonLabel = null;
    [SerializeField]
    private GameObject m_guide = null;

    private IcSocialityPanelManage m_parent;
    private IcFriendData m_pData;
    private int m_buttonIndex;

    void Start()
    {
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        if (m_button != null)
        {
            UIEventListener.Get(m_button).onClick = TriggerButtonInvite;
        }
    }

    public void UpdateFriendInfo(IcSocialityPanelManage parent, IcFriendData pData, int buttonIndex)
    {
        m_parent = parent;
        m_pData = pData;
        m_buttonIndex = buttonIndex;
        if (pData == null)
        {
            return;
        }
        if (m_slot != null)
        {
            m_slot.ServedObj = CGameWorld.GetRoleManager().FindCreatureTP(pData.m_iTypeId);
        }
        if (m_name != null)
        {
            m_name.text = string.Format("{0} Lv.{1}", pData.m_strName, pData.m_iLevel);
        }
        if (m_info != null)
        {
            m_info.text = pData.m_iLine == 0 ? Language.Get("TextOutLine") : pData.m_iZhanLi.ToString();
        }
        if (m_buttonLabel != null)
        {
            m_buttonLabel.text = Language.Get(string.Format("FriendButton_{0}", buttonIndex));
        }
        if (m_guide != null)
        {
            m_guide.SetActive(false);
        }
    }

    /// <summary>
    /// Points the new player at this entry's add-friend button.
    /// </summary>
    public void GuideAddFriend()
    {
        if (m_guide != null)
        {
            m_guide.SetActive(true);
        }
    }

    public void TriggerButtonInvite(GameObject go)
    {
        if (m_pData == null)
        {
            return;
        }
        IcSocialityData pSociality = CGameWorld.GetSocialityData();
        switch (m_buttonIndex)
        {
            case IcSocialityPanelManage.BUTTON_INVITE_NUM:
                pSociality.SendQingQiuAdd(m_pData.m_iDataId, m_pData.m_strName);
                break;
            case IcSocialityPanelManage.BUTTON_ACCEPT_TILI_NUM:
                pSociality.SendGetTiLi(m_pData.m_iDataId);
                break;
            case IcSocialityPanelManage.BUTTON_BLACK_LIST_NUM:
                pSociality.SendBlackFriend(m_pData.m_strName, m_pData.m_iDataId, false);
                break;
            default:
                // 送体力
                pSociality.SendAddTiLi(m_pData.m_iDataId);
                break;
        }
    }

    void OnClickItem(GameObject go)
    {
        if (m_parent == null || m_pData == null)
        {
            return;
        }
        m_parent.NowFriend = this;
        m_parent.ShowFriendInfoUi(m_pData);
    }
}
