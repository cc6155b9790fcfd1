using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The assistant (helper heroes) window: the data ids of the heroes put into its slots, in
/// slot order. Registered with IcCommonUIManager while open.
/// </summary>
public class IcAssistantUpUI : MonoBehaviour
{
    public List<int> m_SelHeroid = new List<int>();

    void Awake()
    {
        IcCommonUIManager.Instance.AssistantUpUIManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.AssistantUpUIManage == this)
        {
            IcCommonUIManager.Instance.AssistantUpUIManage = null;
        }
    }

    /// <summary>
    /// Puts the hero into the next slot.
    /// </summary>
    public void ChangeServantToFightList(IcRole pRole)
    {
        if (pRole != null && !m_SelHeroid.Contains(pRole.m_iDataId))
        {
            m_SelHeroid.Add(pRole.m_iDataId);
        }
    }

    /// <summary>
    /// Takes the hero out of slot iIndex.
    /// </summary>
    public void RemoveServantList(int iIndex)
    {
        if (iIndex >= 0 && iIndex < m_SelHeroid.Count)
        {
            m_SelHeroid.RemoveAt(iIndex);
        }
    }
}
