/*
 * Runs a dialog for choosing how many items of one stack to use, then uses them one at a time.
 * SetItemInfo sets the item and stack size; the scrollbar and the plus and minus buttons pick a
 * count from 1 to the stack size, which Update reads back from the scrollbar every frame while
 * idle. OK starts a coroutine that uses one item every 0.2 seconds and updates the count, label
 * and slot, while m_isUseItemEnd locks the controls until it ends. The dialog hides when closed or
 * when the stack runs out.
 */
using System.Collections;
using UnityEngine;

public class IcUseItemNumber : MonoBehaviour
{
    [SerializeField]
    GameObject m_btnOK;
    [SerializeField]
    GameObject m_btnClose;
    [SerializeField]
    GameObject m_btnAdd;
    [SerializeField]
    GameObject m_btnRemove;
    [SerializeField]
    UIScrollBar m_scrollbar;
    [SerializeField]
    UILabel m_numlabel;
    [SerializeField]
    GameObject m_slotitem;
    [SerializeField]
    GameObject m_tempslotitem;
    [SerializeField]
    UILabel m_itemname;

    CIsObject m_Cobj;
    IcSlot pSlot;
    int m_count = 1;
    int m_usecount = 1;
    /// <summary>
    /// False while StartUseItem runs; ChangeCount, Update and OK all check it.
    /// </summary>
    bool m_isUseItemEnd = true;

    void Start()
    {
        m_scrollbar.scrollValue = 0;
        UpdataBarSize();
        UpdataScrollValue();
        UIEventListener.Get(m_btnOK).onClick = OnClickBtnOK;
        UIEventListener.Get(m_btnClose).onClick = OnClickBtnClose;
        UIEventListener.Get(m_btnAdd).onClick = go => ChangeCount(1);
        UIEventListener.Get(m_btnRemove).onClick = go => ChangeCount(-1);
    }

    /// <summary>One more or one fewer to use: the scrollbar moves one item's step.</summary>
    void ChangeCount(int iAdd)
    {
        if (m_isUseItemEnd && m_count > 0)
        {
            // Aims at the middle of the target step: with m_count 10, m_usecount 4 and +1,
            // (4-1+1+0.5)/10 = 0.45, which UpdataScrollValue reads as 5; going below 1 clamps to 0
            // and reads as 1.
            m_scrollbar.scrollValue = Mathf.Clamp01((m_usecount - 1 + iAdd + 0.5f) / m_count);
        }
    }

    void Update()
    {
        if (m_isUseItemEnd)
        {
            UpdataBarSize();
            UpdataScrollValue();
            m_numlabel.text = m_usecount.ToString();
        }
    }
    public void SetItemInfo(CIsObject Cobj, int count)
    {
        m_Cobj = Cobj;
        m_count = count;
        CUtil.DeleteAllChildren(m_slotitem);
        pSlot = NGUITools.AddChild(m_slotitem, m_tempslotitem).GetComponent<IcSlot>();
        if (null != pSlot)
        {
            pSlot.ServedObj = Cobj;
            // The preview slot's collider is disabled so it takes no clicks.
            pSlot.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
        m_itemname.text = Cobj.QueryItem().QualityName;

    }

    void OnClickBtnOK(GameObject go)
    {
        if (m_isUseItemEnd)
        {
            int num = m_usecount;
            if (m_usecount >= 1)
            {
                m_isUseItemEnd = false;
                // The count is copied before the coroutine starts because the coroutine decrements
                // m_usecount as it runs.
                StartCoroutine(StartUseItem(num));
            }
        }
    }

    IEnumerator StartUseItem(int num)
    {
        for (int i = 0; i < num; ++i)
        {
            // A failed use ends the loop early, and the rest of the chosen count is dropped.
            if (CGameWorld.GetItemManager().UseItem(m_Cobj, 1))
            {
                --m_count;
                --m_usecount;
                if (m_count != 0)
                {
                    // Keeps the scrollbar in step with what remains; skipped on an empty stack to
                    // avoid dividing by zero.
                    m_scrollbar.scrollValue = (float)m_usecount / (float)m_count;
                }
                m_numlabel.text = m_usecount.ToString();
                pSlot.NumStr = m_count.ToString();
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                break;
            }
        }
        // Resetting to 0 makes Update read a count of 1 again once the lock is released.
        m_scrollbar.scrollValue = 0;
        m_isUseItemEnd = true;
        if (m_count <= 0)
        {
            OnClickBtnClose(gameObject);
        }

    }

    void OnClickBtnClose(GameObject go)
    {
        m_usecount = 1;
        m_isUseItemEnd = true;
        m_scrollbar.scrollValue = 0;
        // Deactivating the object also stops a running StartUseItem coroutine, so the lock is
        // released here as well.
        gameObject.SetActive(false);

    }

    void UpdataScrollValue()
    {
        // Example: m_count 10 and scrollValue 0.35 give 3 + 1 = 4; a full bar gives 11, which is
        // capped to 10.
        int num = (int)(m_scrollbar.scrollValue * m_count) + 1;
        m_usecount = num <= m_count ? num : m_count;

    }

    void UpdataBarSize()
    {
        // One step per item but never less than a tenth of the bar: 25 items give 0.04, raised to
        // 0.1.
        m_scrollbar.barSize = 1.0f / m_count;
        if (m_scrollbar.barSize < 0.1f)
            m_scrollbar.barSize = 0.1f;
    }
}
