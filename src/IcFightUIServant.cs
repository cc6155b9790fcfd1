using UnityEngine;
using System.Collections;

/// <summary>
/// One hero head of the fight screen; clicking it switches the fighting hero.
/// </summary>
public class IcFightUIServant : MonoBehaviour
{
    [SerializeField] private UILabel m_name;
    [SerializeField] private UILabel m_cdLabel;
    /// <summary>
    /// Seconds of the switch cool-down.
    /// </summary>
    [SerializeField] private int m_iCdTime = 3;

    private int m_iIndex = 0;
    private IcRole m_pServant;

    /// <summary>
    /// Set on expedition maps, where the head shows the expedition state.
    /// </summary>
    public bool IsYuanzhang { get; set; }

    /// <summary>
    /// True when the hero is there and alive.
    /// </summary>
    public bool CanClick
    {
        get { return m_pServant != null && m_pServant.IsAlive(); }
    }

    public void UpdateInfo(int iIndex, IcRole pServant, bool bRefresh = false)
    {
        m_iIndex = iIndex;
        m_pServant = pServant;
        if (m_name != null)
        {
            m_name.text = pServant != null ? pServant.GetName() : string.Empty;
        }
    }

    /// <summary>
    /// The hero came back to life.
    /// </summary>
    public void ResurreEvent(IcRole pServant)
    {
        UpdateInfo(m_iIndex, pServant);
    }

    /// <summary>
    /// Starts the switch cool-down shown on the head.
    /// </summary>
    public void IsShowcD()
    {
        StopAllCoroutines();
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(CoolDown(m_iCdTime));
        }
    }

    private IEnumerator CoolDown(int iSeconds)
    {
        while (iSeconds > 0)
        {
            ShowCd(iSeconds.ToString());
            yield return new WaitForSeconds(1f);
            iSeconds--;
        }
        ShowCd(string.Empty);
    }

    private void ShowCd(string strText)
    {
        if (m_cdLabel != null)
        {
            m_cdLabel.text = strText;
        }
    }
}
