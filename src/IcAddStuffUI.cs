using UnityEngine;

/// <summary>
/// Popup for buying more of a resource (stamina, endurance); registered with IcCommonUIManager while open.
/// </summary>
public class IcAddStuffUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_tili = null;

    [SerializeField]
    private UILabel m_naili = null;

    void Awake()
    {
        IcCommonUIManager.Instance.AddStuffUIManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.AddStuffUIManage == this)
        {
            IcCommonUIManager.Instance.AddStuffUIManage = null;
        }
    }

    /// <summary>
    /// Shows the stamina and endurance the main role has after a purchase.
    /// </summary>
    public void UpdateInfo()
    {
        IcPlayer pPlayer = CGameWorld.MainRole();
        if (m_tili != null)
        {
            m_tili.text = pPlayer.GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tili).ToString();
        }
        if (m_naili != null)
        {
            m_naili.text = pPlayer.GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Naili).ToString();
        }
    }
}
