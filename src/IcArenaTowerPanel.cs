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
    /// The servants picked for the tower fight, in slot order.
    /// </summary>
    private IcRole[] m_pSlots = new IcRole[IcArenaTower.MAX_ARENA_TOWER_SERVANT_NUM];

    void Awake()
    {
        mInstance = this;
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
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
            m_awardUI.UpdateInfo(IcArenaTower.Instance.m_iNowCeng);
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
        }
    }

    /// <summary>
    /// The main role's servants, strongest (highest fight power) first.
    /// </summary>
    public List<IcRole> GetServantListByZhanLi()
    {
        List<IcRole> list = CGameWorld.MainRole().GetServantListByMDateId(false, false);
        list.Sort((a, b) => b.GetZhanLi().CompareTo(a.GetZhanLi()));
        return list;
    }
}
