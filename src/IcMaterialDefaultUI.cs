using UnityEngine;

/// <summary>
/// Shows where a missing material can be got; going there returns to the panel named.
/// </summary>
public class IcMaterialDefaultUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_name = null;

    [SerializeField]
    private UILabel m_ways = null;

    [SerializeField]
    private GameObject m_goButton = null;

    private stMaterialDefault m_info = stMaterialDefault.Default;

    public void SetMaterialDeafault(int iItemId, string strPanel)
    {
        m_info = CGameWorld.GetItemManager().GetMaterialDefault(iItemId);
        CIsItem pItem = CGameWorld.GetItemManager().Search(iItemId);
        if (m_name != null)
        {
            m_name.text = pItem != null ? pItem.QualityName : iItemId.ToString();
        }
        if (m_ways != null)
        {
            m_ways.text = m_info.m_iTip;
        }
        if (m_goButton != null)
        {
            UIEventListener.Get(m_goButton, -1).onClick = OnClickGo;
        }
    }

    /// <summary>
    /// A material sold in the mall opens the shop over the panel; either way the tip closes.
    /// </summary>
    private void OnClickGo(GameObject go)
    {
        if (m_info.m_iMallId > 0)
        {
            IcCommonUIManager.Instance.ShowWindow("shoppanel", EWindowOpenType.EWT_None, false);
        }
        Destroy(gameObject);
    }
}
