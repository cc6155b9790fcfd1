using UnityEngine;

/// <summary>
/// The gem combine panel: the gem picked and how many of it are held.
/// </summary>
public class IcGemCombine : MonoBehaviour
{
    [SerializeField]
    private IcSlot m_gemSlot = null;
    [SerializeField]
    private UILabel m_num = null;

    private CIsObject m_gem;

    public void setCombineInfo(CIsObject gem)
    {
        m_gem = gem;
        if (m_gemSlot != null)
        {
            m_gemSlot.ServedObj = gem;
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
