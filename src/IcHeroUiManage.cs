using UnityEngine;

/// <summary>
/// The hero screen: its pages (info, equipment, favour, soul infusion) show one hero.
/// Registered with IcCommonUIManager while open.
/// </summary>
public class IcHeroUiManage : MonoBehaviour
{
    private IcRole m_pNowRole;

    void Awake()
    {
        IcCommonUIManager.Instance.HeroUiManage = this;
    }

    [SerializeField]
    private GameObject m_closeButton;

    /// <summary>
    /// Opens on the hero picked last (the roster's or the attribute panel's), else the fighting hero.
    /// </summary>
    void Start()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = ClosePanel;
        }
        IcRole pRole = CGameWorld.GetUIDataManager().SelectCreature as IcRole;
        UpdateRole(pRole != null ? pRole : CGameWorld.FightRole(), false);
    }

    void ClosePanel(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("peiyangpanel");
        CGameWorld.GetUIDataManager().CloseShowPanel("peiyangpanel");
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.HeroUiManage == this)
        {
            IcCommonUIManager.Instance.HeroUiManage = null;
        }
    }

    /// <summary>
    /// A request about the hero went out: waits for the reply.
    /// </summary>
    public void BeginWait()
    {
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHero);
    }

    /// <summary>
    /// The server's reply to adding favour: the favour gained; the hero's new attributes came before it.
    /// </summary>
    public void FavorReturn(int iFriendship)
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHero);
        IcHeroFriendlyUi pFriendly = GetComponentInChildren<IcHeroFriendlyUi>();
        if (pFriendly != null)
        {
            pFriendly.UpdateFavour(iFriendship);
            pFriendly.UpdateRoleAttr();
        }
    }

    /// <summary>
    /// Shows the hero on every page; bCopy is passed to the equipment page.
    /// </summary>
    public void UpdateRole(IcRole pRole, bool bCopy)
    {
        if (pRole == null)
        {
            return;
        }
        m_pNowRole = pRole;
        IcHeroInfoUi pInfo = GetComponentInChildren<IcHeroInfoUi>();
        if (pInfo != null)
        {
            pInfo.UpdateRole(pRole);
        }
        IcHeroItemUi pItem = GetComponentInChildren<IcHeroItemUi>();
        if (pItem != null)
        {
            pItem.UpdateRole(pRole, bCopy);
        }
        IcHeroFriendlyUi pFriendly = GetComponentInChildren<IcHeroFriendlyUi>();
        if (pFriendly != null)
        {
            pFriendly.UpdateRole(this, pRole);
        }
        IcHeroZhuHunUi pZhuHun = GetComponentInChildren<IcHeroZhuHunUi>();
        if (pZhuHun != null)
        {
            pZhuHun.UpdateRole(pRole);
        }
    }

    /// <summary>
    /// Switches the screen to another hero.
    /// </summary>
    public void SetNewRole(IcRole pRole)
    {
        if (pRole != m_pNowRole)
        {
            UpdateRole(pRole, false);
        }
    }
}
