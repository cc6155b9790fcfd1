/*
 * Builds the courage-sea team and sets out with it. UpdateInfo fills the list with the player's
 * heroes and the guild's mercenaries, and those list items call back into ChangeServantToFightList
 * or ChangeMecenaryToFightList. A hero goes straight into the first empty slot. A mercenary is
 * first sent to the server and remembered in m_pHiring, and is placed only when
 * GetCourateSeaMecenaryOk brings back its role. m_bHasMecenary holds the team to one mercenary.
 * OnClickFight copies the filled slots into the player's fight list and then asks for the stage's
 * map.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Courage-sea stage: choosing the heroes and the hired mercenary that fight it, and setting out
/// with them to the stage's map.
/// </summary>
public class IcCourageSelectUI : MonoBehaviour
{
    /// <summary>
    /// The team slots; at most one of them holds a hired mercenary.
    /// </summary>
    [SerializeField] private IcCourageSeaFightServant[] m_fightServants;
    /// <summary>
    /// Parent of the list items: UpdateInfo removes every child on each call, and a UIGrid on it,
    /// if present, lays the items out.
    /// </summary>
    [SerializeField] private GameObject m_servants;
    /// <summary>
    /// Cloned once per listed hero or mercenary; a clone without IcCourageSeaServant stays under
    /// m_servants but is left out of m_oItems.
    /// </summary>
    [SerializeField] private GameObject m_templateServant;
    [SerializeField] private UILabel m_title;
    [SerializeField] private GameObject m_closeButton;
    [SerializeField] private GameObject m_fightButton;

    /// <summary>
    /// Stage shown; OnClickFight does nothing while it is null, and its m_iMapId picks the map that
    /// is entered.
    /// </summary>
    private stCourageInfo m_pInfo;
    /// <summary>
    /// Items made by AddItem; they are walked to tell a hero it is fighting or no longer fighting.
    /// </summary>
    private List<IcCourageSeaServant> m_oItems = new List<IcCourageSeaServant>();
    /// <summary>
    /// Mercenary whose hire request is out; GetCourateSeaMecenaryOk reads it and clears it, and
    /// UpdateInfo resets it.
    /// </summary>
    private stGuildMecenary m_pHiring;
    /// <summary>
    /// True after a mercenary role has been placed in a slot; false again after UpdateInfo or after
    /// a mercenary is removed.
    /// </summary>
    private bool m_bHasMecenary = false;

    void Awake()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
        if (m_fightButton != null)
        {
            UIEventListener.Get(m_fightButton).onClick = OnClickFight;
        }
    }

    /// <summary>
    /// Shows the stage and lists the player's heroes and the guild's mercenaries; the team starts
    /// empty.
    /// </summary>
    public void UpdateInfo(stCourageInfo pInfo)
    {
        m_pInfo = pInfo;
        // Resetting the pending hire and the flag lets each new stage start with no mercenary
        // counted.
        m_pHiring = null;
        m_bHasMecenary = false;
        if (m_title != null && pInfo != null)
        {
            m_title.text = string.Format(Language.Get("FormatNowGuanKa"), pInfo.m_iId);
        }
        if (m_fightServants != null)
        {
            foreach (IcCourageSeaFightServant pSlot in m_fightServants)
            {
                if (pSlot != null)
                {
                    pSlot.Clear();
                }
            }
        }
        // The old items are forgotten before the early return below, so a panel without a list
        // keeps no references to destroyed items.
        m_oItems.Clear();
        if (m_servants == null || m_templateServant == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_servants);
        // Heroes are added before mercenaries, so the player's own roles come first in the grid.
        foreach (IcRole pRole in CGameWorld.MainRole().GetServantList(true))
        {
            IcCourageSeaServant pItem = AddItem();
            if (pItem != null)
            {
                pItem.UpdateInfo(this, pRole);
            }
        }
        foreach (stGuildMecenary pMecenary in CGameWorld.GetGuildDataManage().GetAllMecenary())
        {
            // Skips mercenaries without role data, and the player's own hero hired out to the
            // guild, found by matching m_iRoleDataId against the main role's data id.
            if (pMecenary == null || pMecenary.m_pCre == null || pMecenary.m_iRoleDataId == CGameWorld.MainRole().m_iDataId)
            {
                continue;
            }
            IcCourageSeaServant pItem = AddItem();
            if (pItem != null)
            {
                pItem.UpdateInfo(this, pMecenary);
            }
        }
        // Repositioning after every item exists lets the grid lay them all out in one pass.
        UIGrid pGrid = m_servants.GetComponent<UIGrid>();
        if (pGrid != null)
        {
            pGrid.Reposition();
        }
    }

    private IcCourageSeaServant AddItem()
    {
        GameObject go = CUtil.AddChild(m_servants, m_templateServant);
        IcCourageSeaServant pItem = go != null ? go.GetComponent<IcCourageSeaServant>() : null;
        if (pItem != null)
        {
            m_oItems.Add(pItem);
        }
        return pItem;
    }

    /// <summary>
    /// A mercenary was picked: the hire goes to the server, which answers with the hero
    /// (GetCourateSeaMecenaryOk).
    /// </summary>
    public void ChangeMecenaryToFightList(stGuildMecenary pMecenary)
    {
        if (pMecenary == null)
        {
            return;
        }
        // The checks run in this order, one mercenary and then a full team; when either check
        // fails, nothing is stored and nothing is sent.
        if (HasMecenary())
        {
            IcMessageQueue.PushMessage(Language.Get("TextOnlyOneMecenary"));
            return;
        }
        if (FreeSlot() == null)
        {
            IcMessageQueue.PushMessage(Language.Get("TextFightListFull"));
            return;
        }
        // The choice is held here because the answer brings only the role, and the list item still
        // has to be found.
        m_pHiring = pMecenary;
        CGameWorld.GetGuildDataManage().SendGetMecenaryInfo(pMecenary.m_iDataId, ESelectMecenaryType.Type_CourageSea);
    }

    /// <summary>
    /// Puts a hero on the fight list; false when it could not be added.
    /// </summary>
    public bool ChangeServantToFightList(IcRole pRole, bool bMecenary)
    {
        if (pRole == null)
        {
            return false;
        }
        if (bMecenary && HasMecenary())
        {
            IcMessageQueue.PushMessage(Language.Get("TextOnlyOneMecenary"));
            return false;
        }
        IcCourageSeaFightServant pSlot = FreeSlot();
        if (pSlot == null)
        {
            IcMessageQueue.PushMessage(Language.Get("TextFightListFull"));
            return false;
        }
        // The slot may refuse the role; then nothing changes, the mercenary flag included.
        if (!pSlot.UpdateInfo(this, pRole, bMecenary))
        {
            return false;
        }
        // OR-ing keeps the flag set once a mercenary is in; adding a hero never clears it.
        m_bHasMecenary |= bMecenary;
        return true;
    }

    /// <summary>
    /// Dropping a mercenary clears the flag; each list item then gets iDataId through
    /// CancelFighting and decides for itself whether it matches.
    /// </summary>
    public void RemoveServantFromFightList(int iDataId, bool bMecenary)
    {
        if (bMecenary)
        {
            m_bHasMecenary = false;
        }
        foreach (IcCourageSeaServant pItem in m_oItems)
        {
            if (pItem != null)
            {
                pItem.CancelFighting(iDataId);
            }
        }
    }

    /// <summary>
    /// The server confirmed the hired mercenary.
    /// </summary>
    public void GetCourateSeaMecenaryOk(IcRole pRole)
    {
        // The pending hire is taken and cleared first, so a placement that fails still leaves no
        // hire pending.
        stGuildMecenary pHired = m_pHiring;
        m_pHiring = null;
        if (!ChangeServantToFightList(pRole, true))
        {
            return;
        }
        foreach (IcCourageSeaServant pItem in m_oItems)
        {
            // The item is matched by reference to the remembered mercenary object; with no pending
            // hire (pHired null), no item is marked.
            if (pItem != null && pHired != null && pItem.m_pMecenary == pHired)
            {
                pItem.IsFighting();
            }
        }
    }

    /// <summary>
    /// Returns the first empty slot in array order, so slots fill from the front; null when the
    /// array is unset or full.
    /// </summary>
    private IcCourageSeaFightServant FreeSlot()
    {
        if (m_fightServants == null)
        {
            return null;
        }
        foreach (IcCourageSeaFightServant pSlot in m_fightServants)
        {
            if (pSlot != null && pSlot.IsEmpty())
            {
                return pSlot;
            }
        }
        return null;
    }

    private bool HasMecenary()
    {
        return m_bHasMecenary;
    }

    /// <summary>
    /// The team chosen becomes the fight list, and the server is asked for the stage's map.
    /// </summary>
    private void OnClickFight(GameObject go)
    {
        if (m_pInfo == null || m_fightServants == null)
        {
            return;
        }
        IcPlayer player = CGameWorld.MainRole();
        List<IcRole> team = new List<IcRole>();
        // Empty slots are skipped, so the team keeps slot order with the gaps closed; for example,
        // slots 1 and 3 filled give a team of two.
        foreach (IcCourageSeaFightServant pSlot in m_fightServants)
        {
            if (pSlot != null && !pSlot.IsEmpty())
            {
                team.Add(pSlot.m_pNowRole);
            }
        }
        if (team.Count == 0)
        {
            IcMessageQueue.PushMessage(Language.Get("TextFightListEmpty"));
            return;
        }
        // The player's fight list is replaced only once the team is known to be non-empty, so an
        // empty pick leaves the old list as it was.
        player.ClearFightServant();
        foreach (IcRole pRole in team)
        {
            player.AddServantToFightList(pRole);
        }
        CGameWorld.GetSceneManager().ChangeToMapServer(m_pInfo.m_iMapId);
    }

    private void OnClickClose(GameObject go)
    {
        // Closing only hides the panel; the slots and items stay until the next UpdateInfo.
        gameObject.SetActive(false);
    }
}
