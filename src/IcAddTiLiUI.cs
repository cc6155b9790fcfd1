/*
 * Shows the main role's stamina and endurance and passes buy requests to the shared text-effect
 * UI. Awake wires the three buttons, and OnEnable refreshes the labels each time the popup is
 * shown. Closing only deactivates the object, so the next activation refreshes the labels again.
 */
using UnityEngine;

/// <summary>
/// Popup of the city screen for buying stamina and endurance.
/// </summary>
public class IcAddTiLiUI : MonoBehaviour
{
    /// <summary>
    /// Add-stuff kind of stamina (any kind but IcTextEffectUI.STUFF_NAILI buys stamina).
    /// </summary>
    private const int STUFF_TILI = 1;

    [SerializeField] private UILabel m_tili;
    [SerializeField] private UILabel m_naili;
    [SerializeField] private GameObject m_buyTiLi;
    [SerializeField] private GameObject m_buyNaiLi;
    [SerializeField] private GameObject m_closeButton;

    void Awake()
    {
        if (m_buyTiLi != null)
        {
            // onClick is assigned, not added, so any handler set earlier on the same button is
            // replaced.
            UIEventListener.Get(m_buyTiLi).onClick = OnClickBuyTiLi;
        }
        if (m_buyNaiLi != null)
        {
            UIEventListener.Get(m_buyNaiLi).onClick = OnClickBuyNaiLi;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    void OnEnable()
    {
        UpdateInfo();
    }

    /// <summary>
    /// Shows the stamina (of 100) and endurance (of 30) the player has now.
    /// </summary>
    public void UpdateInfo()
    {
        IcPlayer pMain = CGameWorld.MainRole();
        if (pMain == null)
        {
            // With no main role the labels keep whatever text they showed before.
            return;
        }
        if (m_tili != null)
        {
            m_tili.text = string.Format("{0}/{1}", pMain.GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tili), 100);
        }
        if (m_naili != null)
        {
            m_naili.text = string.Format("{0}/{1}", pMain.GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Naili), 30);
        }
    }

    private void OnClickBuyTiLi(GameObject go)
    {
        BuyStuff(STUFF_TILI);
    }

    private void OnClickBuyNaiLi(GameObject go)
    {
        BuyStuff(IcTextEffectUI.STUFF_NAILI);
    }

    private void BuyStuff(int iType)
    {
        // When no text-effect UI is registered with IcCommonUIManager, the click does nothing.
        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetAddStuff(iType);
        }
    }

    private void OnClickClose(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
