using UnityEngine;

/// <summary>
/// The mail window; registered with IcCommonUIManager while open.
/// </summary>
public class IcMailPanelManage : MonoBehaviour
{
    void Awake()
    {
        IcCommonUIManager.Instance.MailPanelManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.MailPanelManage == this)
        {
            IcCommonUIManager.Instance.MailPanelManage = null;
        }
    }

    public void UpdateAllFriendMail()
    {
        throw new System.NotImplementedException();
    }
}
