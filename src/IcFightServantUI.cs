using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the screens with a row of hero heads (equipment, look at a player): builds one slot
/// per hero, marks the clicked hero with the click effect and lets the screen show that hero.
/// </summary>
public class IcFightServantUI : MonoBehaviour
{
    [SerializeField]
    protected GameObject m_servantParent;
    [SerializeField]
    protected GameObject m_servantTemplate;
    [SerializeField]
    protected GameObject m_clickEffect;

    protected List<IcRole> m_servantList = new List<IcRole>();
    protected List<GameObject> m_servantObjs = new List<GameObject>();
    private int m_iDefaultIndex = 0;

    /// <summary>
    /// Heads of the main role's formation heroes; iIndex is the one selected by default.
    /// </summary>
    protected void InitServant(int iIndex)
    {
        List<IcRole> list = new List<IcRole>();
        for (int i = 0; i < 3; i++)
        {
            IcRole pServant = CGameWorld.MainRole().GetZhenServant(i);
            if (pServant != null)
            {
                list.Add(pServant);
            }
        }
        m_iDefaultIndex = iIndex;
        InitServantList(list);
    }

    /// <summary>
    /// One head per hero; clicking a head reaches the screen through OnSlotSelected.
    /// </summary>
    protected void InitServantList(List<IcRole> list)
    {
        m_servantList.Clear();
        m_servantObjs.Clear();
        if (list == null)
        {
            return;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null)
            {
                continue;
            }
            m_servantList.Add(list[i]);
            GameObject go = null;
            if (m_servantParent != null && m_servantTemplate != null)
            {
                go = CUtil.AddChild(m_servantParent, m_servantTemplate);
                IcSlot slot = go.GetComponent<IcSlot>();
                if (slot != null)
                {
                    slot.ServedObj = list[i];
                }
            }
            m_servantObjs.Add(go);
        }
    }

    /// <summary>
    /// Marks the hero's head; the screens override it to show that hero.
    /// </summary>
    public virtual void SetClickEffect(GameObject go, IcRole role)
    {
        if (m_clickEffect == null || go == null)
        {
            return;
        }
        m_clickEffect.transform.parent = go.transform;
        m_clickEffect.transform.localPosition = Vector3.zero;
        m_clickEffect.SetActive(true);
    }

    /// <summary>
    /// Selects the hero's head, or the default hero when role is null or has no head.
    /// </summary>
    public void SetClickEffect(IcRole role)
    {
        int index = role != null ? m_servantList.IndexOf(role) : -1;
        if (index < 0)
        {
            index = m_iDefaultIndex;
        }
        if (index < 0 || index >= m_servantList.Count)
        {
            return;
        }
        SetClickEffect(m_servantObjs[index], m_servantList[index]);
    }

    /// <summary>
    /// Closes this screen's window and opens another.
    /// </summary>
    protected void JumpToOtherPanel(string strFrom, string strTo)
    {
        IcCommonUIManager.Instance.DeleteWindow(strFrom);
        IcCommonUIManager.Instance.ShowWindow(strTo);
    }
}
