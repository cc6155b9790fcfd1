/*
 * Shows one candidate material for the polishing panel and counts how many of it have been
 * committed, from 0 up to the object's GetAttr(0). Adding and removing go through
 * IcNewPolishedUI.ChangeMaterial, and the local count and the current/max slot text only change
 * when the parent accepts. Holding the row down adds one every 0.1 seconds until release, the cap
 * or a refusal; the remove icon takes one back.
 */
using UnityEngine;

public class IcPolishedItem : MonoBehaviour
{
    [SerializeField] private GameObject m_slot;
    [SerializeField] private GameObject m_templateSlot;
    [SerializeField] private GameObject m_removeIcon;

    private CIsObject m_object;
    private IcNewPolishedUI m_parent;
    private IcSlot m_pNowSlot;

    /// <summary>
    /// Count committed to the parent, kept in the range 0..GetAttr(0).
    /// </summary>
    private int m_iAddNum = 0;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_removeIcon,-1).onClick = ClickRemove;
    }

    public void UpdateInfo(CIsObject pObject, IcNewPolishedUI parent)
    {
        // Clear removes the old slot and resets the count before the null check, so a null
        // argument leaves an empty row.
        Clear();

        if(pObject == null || null == parent)
        {
            return;
        }

        m_object = pObject;
        m_parent = parent;

        m_pNowSlot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
        if (null != m_pNowSlot)
        {
            m_pNowSlot.ServedObj = pObject;
            m_pNowSlot.IsEnable = false;
            m_pNowSlot.NumStr = string.Format("0/{0}", pObject.QueryData().GetAttr(0));
        }
        
    }

    private void Clear()
    {
        CUtil.DeleteAllChildren(m_slot);
        m_removeIcon.SetActive(false);
        m_iAddNum = 0;
    }

    void OnPress(bool bDown)
    {
        if (bDown)
        {
            // Fires at once, then every 0.1 seconds while the row is held.
            InvokeRepeating("AddMaterial", 0f, 0.1f);
        }
        else
        {
            CancelInvoke("AddMaterial");
        }
    }
    void AddMaterial()
    {
        if (m_object == null)
        {
            return;
        }

        if (m_iAddNum >= m_object.QueryData().GetAttr(0))
        {
            CancelInvoke("AddMaterial");
            // The no-more-material message is skipped when the cap is 1 or less.
            if (m_object.QueryData().GetAttr(0)>1)
            {
                IcMessageQueue.PushMessage(Language.Get("Text_HasNoMoreMaterial"));
            }
            return;
        }

        if (!ChangeMaterial(true))
        {
            CancelInvoke("AddMaterial");
        }
    }

    public void AutoClick()
    {
        if (m_iAddNum >= m_object.QueryData().GetAttr(0))
        {
            return;
        }

        // Auto-fill adds one at a time, and only for quality levels below 4.
        if (m_object.QueryItem() != null && (int)m_object.QueryItem().m_eQLvl< 4)
        {
            ChangeMaterial(true);
        }
    }

    private void ClickRemove(GameObject go)
    {
        if(m_iAddNum < 1)
        {
            IcLog.Log("已经没有了，不能减了！");
            return;
        }

        ChangeMaterial(false);
    }

    private bool ChangeMaterial(bool bAdd)
    {
        if(m_object == null || null == m_parent || null == m_pNowSlot)
        {
            return false;
        }

        if(m_parent.ChangeMaterial(m_object, bAdd))
        {
            if(bAdd)
            {
                m_iAddNum++;
            }
            else
            {
                m_iAddNum--;
            }
            // The remove icon is shown only while at least one material is committed.
            m_removeIcon.SetActive(m_iAddNum > 0);

            m_pNowSlot.NumStr = string.Format("{0}/{1}", m_iAddNum, m_object.QueryData().GetAttr(0));

            return true;
        }

        return false;
    }
}
