/*
 * Shows the main role's summary on start and pages through the children of m_pageTras one at a
 * time, with count as the index of the page shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcHeroEquipMessage : IcHeroBaseMessage {
    public Transform m_pageTras;            //装备父类
    public UILabel m_pageText;                          //节点上的标记

    private int count;

    private List<Transform> list = new List<Transform>();

    void Start () {
        IcPlayer role = GetMainRole();
	    if (role != null)
	    {
            base.SetHeroBaseMsg(role);
	    }
	  
	    AddList();
       
	}

    private void TurnToNext()
    {
        if (count < list.Count - 1)
        {
            count++;
            NGUITools.SetActive(list[count - 1].gameObject, false);
            NGUITools.SetActive(list[count].gameObject, true);
            // Writes a one-based page label: moving from index 0 to 1 with 3 pages shows "2/3".
            m_pageText.text = (count + 1).ToString() + "/" + list.Count.ToString();
        }
    }

    private void TurnToPrevious()
    {
        if (count >= 1)
        {
            count--;
            NGUITools.SetActive(list[count + 1].gameObject, false);
            NGUITools.SetActive(list[count].gameObject, true);
            m_pageText.text = (count + 1).ToString() + "/" + list.Count.ToString();
        }
    }

    private void AddList()
    {
        if (m_pageTras == null || m_pageText == null)
        {
            return;
        }

        // Pages are gathered once, in child order. With m_pageTras or m_pageText unset, the list
        // stays empty and both turn methods do nothing.
        foreach (Transform tr in m_pageTras)
        {
            list.Add(tr);
        }
    }
}
