using UnityEngine;

/// <summary>
/// Hero fortune (qi yuan) screen of the activity panel.
/// </summary>
public class IcActivityQiYuanUI : MonoBehaviour
{
    /// <summary>
    /// Wishes a day without paying gems (the tens digit of ESaveAttrIndex_Time_Act counts them).
    /// </summary>
    private const int DAY_WISHES = 3;

    [SerializeField] private UILabel m_heroName;
    [SerializeField] private UILabel m_times;
    [SerializeField] private UILabel m_result;
    [SerializeField] private GameObject m_wishButton;
    [SerializeField] private GameObject m_gemWishButton;
    [SerializeField] private GameObject m_nextButton;

    private IcRole m_pRole;

    void Awake()
    {
        if (m_wishButton != null)
        {
            UIEventListener.Get(m_wishButton).onClick = OnClickWish;
        }
        if (m_gemWishButton != null)
        {
            UIEventListener.Get(m_gemWishButton).onClick = OnClickGemWish;
        }
        if (m_nextButton != null)
        {
            UIEventListener.Get(m_nextButton).onClick = OnClickNext;
        }
    }

    void Start()
    {
        UpdateSelectedRole();
    }

    /// <summary>
    /// The hero picked in the servant selection changed.
    /// </summary>
    public void UpdateSelectedRole()
    {
        IcPlayer pPlayer = CGameWorld.MainRole();
        if (pPlayer == null)
        {
            return;
        }
        int iData = pPlayer.GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Time_Act);
        // A wish in progress keeps its hero; else the hero picked, else the first hero.
        int iWishing = iData / 100;
        IcRole pRole = iWishing > 0 ? pPlayer.FindServantByTypeId(iWishing) : null;
        if (pRole == null)
        {
            pRole = CGameWorld.GetUIDataManager().SelectRole;
        }
        if (pRole == null)
        {
            System.Collections.Generic.List<IcRole> oHeroes = pPlayer.GetServantList();
            pRole = oHeroes.Count > 0 ? oHeroes[0] : null;
        }
        m_pRole = pRole;
        if (m_heroName != null)
        {
            m_heroName.text = pRole != null ? pRole.GetName() : string.Empty;
        }
        if (m_times != null)
        {
            m_times.text = string.Format("{0}/{1}", iData % 100 / 10, DAY_WISHES);
        }
    }

    /// <summary>
    /// The server's draw result: the two values drawn.
    /// </summary>
    public void QiYuanReturn(int iFirst, int iSecond)
    {
        if (m_result != null)
        {
            m_result.text = string.Format(Language.Get("FormatQiYuanResult"), iFirst, iSecond);
        }
        UpdateSelectedRole();
    }

    /// <summary>
    /// Picks the next of the player's heroes.
    /// </summary>
    private void OnClickNext(GameObject go)
    {
        System.Collections.Generic.List<IcRole> oHeroes = CGameWorld.MainRole().GetServantList();
        if (oHeroes.Count == 0)
        {
            return;
        }
        int iIndex = m_pRole != null ? oHeroes.IndexOf(m_pRole) : -1;
        CGameWorld.GetUIDataManager().SelectRole = oHeroes[(iIndex + 1) % oHeroes.Count];
        UpdateSelectedRole();
    }

    private void OnClickWish(GameObject go)
    {
        Wish(false);
    }

    private void OnClickGemWish(GameObject go)
    {
        Wish(true);
    }

    private void Wish(bool bGem)
    {
        if (m_pRole == null)
        {
            return;
        }
        IcPlayer pPlayer = CGameWorld.MainRole();
        int iTypeId = m_pRole.GetTypeId();
        if (pPlayer.SendQiYuan(iTypeId, bGem))
        {
            pPlayer.SendQiYuanToServer(iTypeId, bGem);
        }
    }
}
