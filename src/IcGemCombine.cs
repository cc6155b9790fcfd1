using UnityEngine;

/// <summary>
/// The gem combine panel: the gem picked, the attribute it adds and how many of it are held.
/// </summary>
public class IcGemCombine : MonoBehaviour
{
    [SerializeField]
    private IcSlot m_gemSlot = null;
    [SerializeField]
    private UILabel m_attr = null;
    [SerializeField]
    private UILabel m_num = null;

    private CIsObject m_gem;

    public void setCombineInfo(CIsObject gem)
    {
        m_gem = gem;
        if (m_gemSlot != null)
        {
            m_gemSlot.ServedObj = gem;
            m_gemSlot.Name = gem != null ? gem.QualityName : null;
        }
        if (m_attr != null)
        {
            // What an inlaid gem adds: value 2 to the attribute of value 1 (CBaseCreature).
            m_attr.text = gem != null ? string.Format("{0} +{1}", CRoleDefine.GetRoleAttrString(gem.QueryItem().m_iVNum1), gem.QueryItem().m_iVNum2) : string.Empty;
        }
        if (m_num != null)
        {
            m_num.text = gem != null ? gem.QueryData().GetAttr(0).ToString() : string.Empty;
        }
    }

    /// <summary>
    /// After the gems changed: shows the picked gem again, or closes when none of it is left.
    /// </summary>
    public void combineCallBack()
    {
        if (m_gem == null)
        {
            return;
        }
        CIsObject pNow = null;
        foreach (CIsObject pGem in CGameWorld.GetGemsManage().GetItemGemsList())
        {
            if (pGem.m_oId == m_gem.m_oId)
            {
                pNow = pGem;
                break;
            }
        }
        if (pNow == null)
        {
            m_gem = null;
            gameObject.SetActive(false);
            return;
        }
        setCombineInfo(pNow);
    }
}
