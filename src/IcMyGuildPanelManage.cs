using UnityEngine;

/// <summary>
/// The own guild window: members, requests, donations, log and notices; registered with IcCommonUIManager while open.
/// </summary>
public class IcMyGuildPanelManage : MonoBehaviour
{
    void Awake()
    {
        IcCommonUIManager.Instance.MyGuildPanelManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.MyGuildPanelManage == this)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage = null;
        }
    }

    public void SetInfo()
    {
        throw new System.NotImplementedException();
    }

    public void SetZheZhao(bool bShow)
    {
        throw new System.NotImplementedException();
    }

    public void UpdateMemberList()
    {
        throw new System.NotImplementedException();
    }

    public void UpdateOperateMemberList()
    {
        throw new System.NotImplementedException();
    }

    public void UpdateRequestFormAllowOrRefuse(int iDataId)
    {
        throw new System.NotImplementedException();
    }

    public void UpdateJuanXianInfo(int iZhiWei, int iJuanXian)
    {
        throw new System.NotImplementedException();
    }

    public void UpdateXuanYan()
    {
        throw new System.NotImplementedException();
    }

    public void UpdateGongGaoInfo()
    {
        throw new System.NotImplementedException();
    }

    public void UpdateRiZhiInfo(string strLog)
    {
        throw new System.NotImplementedException();
    }

    public void SelServantAddYongBing(IcRole pRole)
    {
        throw new System.NotImplementedException();
    }
}
