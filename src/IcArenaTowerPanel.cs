using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The arena tower window (arenaTowerPanel): hosts the look, award and formation screens.
/// </summary>
public class IcArenaTowerPanel : MonoBehaviour
{
    private static IcArenaTowerPanel mInstance;

    public static IcArenaTowerPanel Instance
    {
        get
        {
            return mInstance;
        }
    }

    [SerializeField]
    private IcArenaTowerLook m_lookUI = null;

    [SerializeField]
    private IcArenaTowerAward m_awardUI = null;

    [SerializeField]
    private GameObject m_zhenUI = null;

    /// <summary>
    /// The formation screen: the rival's name, the picked heroes, the button that picks one (the servant list in
    /// arena tower mode) and the one that challenges.
    /// </summary>
    [SerializeField]
    private UILabel m_zhenRival = null;
    [SerializeField]
    private UILabel m_zhenTeam = null;
    [SerializeField]
    private GameObject m_zhenAdd = null;
    [SerializeField]
    private GameObject m_zhenFight = null;
    [SerializeField]
    private IcServantSelect m_select = null;

    /// <summary>
    /// The servants picked for the tower fight, in slot order.
    /// </summary>
    private IcRole[] m_pSlots = new IcRole[IcArenaTower.MAX_ARENA_TOWER_SERVANT_NUM];

    void Awake()
    {
        mInstance = this;
        UIEventListener.Get(m_zhenAdd).onClick = OnClickAdd;
        UIEventListener.Get(m_zhenFight).onClick = OnClickFight;
    }

    /// <summary>
    /// The tower's stairs show while the window is open.
    /// </summary>
    void Start()
    {
        if (IcArenaTower.Instance.map == null)
        {
            IcArenaTower.Instance.Load();
        }
        IcArenaTower.Instance.Open();
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
        if (IcArenaTower.Instance != null)
        {
            IcArenaTower.Instance.Close();
        }
    }

    void OnClickAdd(GameObject go)
    {
        m_select.SelectType = EServantSelectType.Type_ArenaTower;
        m_select.gameObject.SetActive(true);
    }

    /// <summary>
    /// Challenges the floor held by the rival with the picked heroes.
    /// </summary>
    void OnClickFight(GameObject go)
    {
        List<int> pList = new List<int>();
        foreach (IcRole pRole in m_pSlots)
        {
            if (pRole != null)
            {
                pList.Add(pRole.m_iDataId);
            }
        }
        if (pList.Count < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("TextSelectHero"));
            return;
        }
        IcArenaTower.Instance.SendChallengeArenaTower(IcArenaTower.Instance.m_iNowCeng, pList);
    }

    public void OnClose()
    {
        IcCommonUIManager.Instance.DeleteWindow("arenaTowerPanel");
    }

    /// <summary>
    /// The panel is left for the shop: the tower view closes with it.
    /// </summary>
    public void OnCloseByShop()
    {
        if (IcArenaTower.Instance != null)
        {
            IcArenaTower.Instance.Close();
        }
    }

    /// <summary>
    /// A servant picked in the servant list joins the fight in the first free slot; null takes the
    /// last one picked out again.
    /// </summary>
    public void SetServant(IcRole pRole)
    {
        int index = -1;
        if (pRole != null)
        {
            index = System.Array.IndexOf(m_pSlots, null);
        }
        else
        {
            for (int i = m_pSlots.Length - 1; i >= 0 && index < 0; i--)
            {
                if (m_pSlots[i] != null)
                {
                    index = i;
                }
            }
        }
        if (index < 0)
        {
            return;
        }
        m_pSlots[index] = pRole;
        IcArenaTower.Instance.SetMyServant(index, pRole);
        List<string> names = new List<string>();
        foreach (IcRole pSlot in m_pSlots)
        {
            if (pSlot != null)
            {
                names.Add(pSlot.GetName());
            }
        }
        m_zhenTeam.text = string.Join(", ", names.ToArray());
    }

    public void ShowLookUI()
    {
        if (m_lookUI != null)
        {
            m_lookUI.gameObject.SetActive(true);
            m_lookUI.UpdateInfo();
        }
    }

    public void ShowAwardUI()
    {
        if (m_awardUI != null)
        {
            m_awardUI.gameObject.SetActive(true);
            // The floor held, as the main label shows it (m_iNowCeng is the floor above it).
            m_awardUI.UpdateInfo(IcArenaTower.Instance.m_iNowCeng + 1);
        }
    }

    /// <summary>
    /// Opens the formation screen for a fight against pRole.
    /// </summary>
    public void ShowZhenUI(IcRole pRole)
    {
        if (m_zhenUI != null)
        {
            m_zhenUI.SetActive(true);
            m_zhenRival.text = pRole != null ? pRole.GetName() : string.Empty;
        }
    }

    /// <summary>
    /// The main role's servants not picked yet, strongest (highest fight power) first.
    /// </summary>
    public List<IcRole> GetServantListByZhanLi()
    {
        List<IcRole> list = CGameWorld.MainRole().GetServantList(false, false);
        list.RemoveAll(p => System.Array.IndexOf(m_pSlots, p) >= 0);
        list.Sort((a, b) => b.GetZhanLi().CompareTo(a.GetZhanLi()));
        return list;
    }
}
