/*
 * Keeps the heroes picked for decomposition and shows their count against a cap of five. While
 * enabled, it listens to the common UI manager's selection event, adding or removing heroes
 * without duplicates. The decompose button sends one request per picked hero, empties the list,
 * then has a sibling IcGetPreParManager reload its heroes half a second later. The cap is checked
 * only in CanAddServant, which callers must ask before a hero is selected.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hero decomposition screen: the heroes picked for decomposition.
/// </summary>
public class IcFenJieUI : MonoBehaviour
{
    /// <summary>Heroes that can be picked at once.</summary>
    private const int MAX_SERVANT_NUM = 5;

    [SerializeField]
    private GameObject m_fenJieButton = null;

    [SerializeField]
    private UILabel m_pickedLabel = null;

    private List<IcRole> m_servants = new List<IcRole>();

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so each enable leaves exactly one subscription.
        IcCommonUIManager.Instance.OnObjSel += OnSelectServant;
        if (m_fenJieButton != null)
        {
            UIEventListener.Get(m_fenJieButton, -1).onClick = OnClickFenJie;
        }
    }

    void OnDisable()
    {
        if (IcCommonUIManager.Instance != null)
        {
            IcCommonUIManager.Instance.OnObjSel -= OnSelectServant;
        }
    }

    /// <summary>
    /// False when the decomposition slots are full.
    /// </summary>
    public bool CanAddServant()
    {
        // Only warns and refuses; it does not touch the list itself.
        if (m_servants.Count >= MAX_SERVANT_NUM)
        {
            IcMessageQueue.PushMessage(Language.Get("TextFenJieFull"));
            return false;
        }
        return true;
    }

    public void Clear()
    {
        m_servants.Clear();
        ShowPicked();
    }

    private void OnSelectServant(IcRole pRole, bool bAdd)
    {
        if (pRole == null)
        {
            return;
        }
        if (bAdd)
        {
            // Selecting a hero already in the list leaves the count unchanged.
            if (!m_servants.Contains(pRole))
            {
                m_servants.Add(pRole);
            }
        }
        else
        {
            m_servants.Remove(pRole);
        }
        ShowPicked();
    }

    /// <summary>
    /// Sends one decomposition request per picked hero, in the layout of the hero info screen.
    /// </summary>
    private void OnClickFenJie(GameObject go)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null || m_servants.Count == 0)
        {
            return;
        }
        for (int i = 0; i < m_servants.Count; i++)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd == null)
            {
                // Returning here leaves the list and label as they were, including heroes whose
                // requests were already sent.
                return;
            }
            cmd.WriteShort((short)GameCmd.C_COMPOSE_CMD);
            cmd.WriteByte((sbyte)ComposeCmdAction.CL_COMPOSE_CMD_SERVANT_DECOMPOSE);
            cmd.WriteByte((sbyte)1);
            cmd.WriteInt(m_servants[i].m_iDataId);
            pNet.Send(cmd);
        }
        m_servants.Clear();
        ShowPicked();
        // The list is rebuilt once the answers are in.
        Invoke("RefreshList", 0.5f);
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it breaks the delayed refresh.
    /// </summary>
    private void RefreshList()
    {
        IcGetPreParManager list = GetComponent<IcGetPreParManager>();
        if (list != null)
        {
            list.UpdateAllServant();
        }
    }

    private void ShowPicked()
    {
        if (m_pickedLabel != null)
        {
            // With three heroes picked this shows "3/5".
            m_pickedLabel.text = string.Format("{0}/{1}", m_servants.Count, MAX_SERVANT_NUM);
        }
    }
}
