/*
 * Shows one friend's name and level and keeps a checked flag that each click flips. UpdateData
 * binds a new friend and resets the flag and check mark. Each flip is passed, with the friend's
 * data id, to IcCommonUIManager's onCheck handler when one is set, so the invite list can track
 * the current choice.
 */
using UnityEngine;

/// <summary>
/// One friend in the team invite list; clicking it checks or unchecks the friend, reported
/// through IcCommonUIManager.onCheck.
/// </summary>
public class IcTeamFriendUI : MonoBehaviour
{
    [SerializeField] private UILabel m_name;
    [SerializeField] private UILabel m_level;
    [SerializeField] private GameObject m_check;

    private IcFriendData m_pFriend;
    private bool m_bChecked = false;

    void Awake()
    {
        UIEventListener.Get(gameObject).onClick = OnClickFriend;
    }

    public void UpdateData(IcFriendData pFriend, int iBossId)
    {
        m_pFriend = pFriend;
        m_bChecked = false;
        if (m_check != null)
        {
            m_check.SetActive(false);
        }
        // With no friend the labels keep their earlier text, and clicks do nothing because
        // OnClickFriend returns early while m_pFriend is null.
        if (pFriend == null)
        {
            return;
        }
        if (m_name != null)
        {
            m_name.text = pFriend.m_strName;
        }
        if (m_level != null)
        {
            m_level.text = pFriend.m_iLevel.ToString();
        }
    }

    private void OnClickFriend(GameObject go)
    {
        if (m_pFriend == null)
        {
            return;
        }
        m_bChecked = !m_bChecked;
        if (m_check != null)
        {
            m_check.SetActive(m_bChecked);
        }
        if (IcCommonUIManager.Instance.onCheck != null)
        {
            IcCommonUIManager.Instance.onCheck(m_pFriend.m_iDataId, m_bChecked);
        }
    }
}
