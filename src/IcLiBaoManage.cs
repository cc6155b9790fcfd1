using UnityEngine;

/// <summary>
/// The gift window (level gifts and daily login awards); registered with IcCommonUIManager while open.
/// </summary>
public class IcLiBaoManage : MonoBehaviour
{
    void Awake()
    {
        IcCommonUIManager.Instance.LiBaoManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.LiBaoManage == this)
        {
            IcCommonUIManager.Instance.LiBaoManage = null;
        }
    }

    public void TriggerFromServer()
    {
        throw new System.NotImplementedException();
    }

    public void SendGetDayAward(sbyte iDay)
    {
        throw new System.NotImplementedException();
    }

    public void UpdateAwardItem(int iAwardId)
    {
        throw new System.NotImplementedException();
    }

    public void UpdateMeiRiItem(int iIndex)
    {
        throw new System.NotImplementedException();
    }
}
