using UnityEngine;

/// <summary>
/// The seven-day activity window (gifts, spend awards, activity, sign-in); registered with
/// IcCommonUIManager while open.
/// </summary>
public class IcQiRiActivityPanel : MonoBehaviour
{
    void Awake()
    {
        IcCommonUIManager.Instance.QiRiActivityManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.QiRiActivityManage == this)
        {
            IcCommonUIManager.Instance.QiRiActivityManage = null;
        }
    }

    public void UpdateConsumeAward(int iIndex)
    {
        throw new System.NotImplementedException();
    }

    public void UpdateLiBaoUI(int iId)
    {
        throw new System.NotImplementedException();
    }

    public void UpdateHuoYue()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// A sign-in award was received: bLogin for the login sign-in, else the cumulative one.
    /// </summary>
    public void UpdateQianDao(bool bLogin, int iAwardId)
    {
        throw new System.NotImplementedException();
    }
}
