using UnityEngine;

/// <summary>
/// The arena window: ranks, fight records and looking at a rival; registered with IcCommonUIManager while open.
/// </summary>
public class IcArenaPanelManage : MonoBehaviour
{
    void Awake()
    {
        IcCommonUIManager.Instance.ArenaPanelManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.ArenaPanelManage == this)
        {
            IcCommonUIManager.Instance.ArenaPanelManage = null;
        }
    }

    public void UpdateInfo()
    {
        throw new System.NotImplementedException();
    }

    public void UpdatePvpRankByAwardUI()
    {
        throw new System.NotImplementedException();
    }

    public void UpdateAllJiLu()
    {
        throw new System.NotImplementedException();
    }

    public void ShowLookPlayerUI(stArenaLookData pData)
    {
        throw new System.NotImplementedException();
    }
}
