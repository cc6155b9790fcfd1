/*
 * One day cell of a daily reward list. UpdateInfo resets the cell, shows the day, spawns one
 * reward slot from the template, and shows the state marker when the day is finished. OnClick
 * sends a claim for the stored day unless that marker is showing.
 */
using UnityEngine;

public class IcQiRiQianDaoItem : MonoBehaviour
{
    [SerializeField]
    GameObject m_slot;
    [SerializeField]
    GameObject m_templateSlot;
    [SerializeField]
    GameObject m_state;
    [SerializeField]
    UILabel m_lableDay;

    /// <summary>
    /// -1 means no day assigned; Clear restores it.
    /// </summary>
    int m_iNowDay = -1;

    public void UpdateInfo(int iDay, stItemInfo pInfo, bool bFinished)
    {
        Clear();

        // iDay is zero-based, so day 0 shows "1".
        m_lableDay.text = (iDay + 1).ToString();
        m_iNowDay = iDay;

        GameObject go = CUtil.AddChild(m_slot, m_templateSlot);
        IcSlot ic = go.GetComponent<IcSlot>();
        if (null != ic)
        {
            ic.SetAwardSlot((EAwardType)pInfo.m_iItemId, pInfo.m_iItemNum);
            ic.IsEnable = false;
        }

        if (bFinished)
        { 
            m_state.SetActive(true);
        }
    }

    void Clear()
    {
        m_iNowDay = -1;
        m_state.SetActive(false);
        m_lableDay.text = string.Empty;
        CUtil.DeleteAllChildren(m_slot);
    }

    void OnClick()
    {
        // The visible state marker serves as the claimed flag and blocks a repeat request.
        if (m_state.activeSelf)
        {
            return;
        }

        CGameWorld.MainRole().SendGetQiRiQianDao(m_iNowDay);
    }
}
