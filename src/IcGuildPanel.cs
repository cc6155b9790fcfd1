/*
 * Shows the guild list to a player without a guild and lets them join a guild or found one. Start
 * wires the buttons, draws whatever list the guild data manager already holds, then requests up to
 * LOOK_GUILD_MAX guilds. UpdateGuildList is public and rebuilds the grid from the manager's list
 * on each call. Join and create only send requests through the manager, and Close restores the
 * map's window.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The guild list window of a player without a guild: the guilds (each with a join button) and
/// founding one (name, declaration). It asks for the list when it opens.
/// </summary>
public class IcGuildPanel : MonoBehaviour
{
    public const string WINDOW_NAME = "guildpanel";
    /// <summary>Most guilds the list asks for.</summary>
    const int LOOK_GUILD_MAX = 20;

    [SerializeField]
    private GameObject m_guildGrid;
    [SerializeField]
    private GameObject m_guildPrefab;
    [SerializeField]
    private UILabel m_tip;
    [SerializeField]
    private UIInput m_nameInput;
    [SerializeField]
    private UIInput m_xuanYanInput;
    [SerializeField]
    private GameObject m_createButton;
    [SerializeField]
    private GameObject m_closeButton;

    void Start()
    {
        if (m_createButton != null)
        {
            UIEventListener.Get(m_createButton).onClick = OnCreate;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClose;
        }
        // This draws the cached list before the request below is sent, so it may be empty or stale
        // until UpdateGuildList runs again.
        UpdateGuildList();
        CGameWorld.GetGuildDataManage().LookAllGuilds(string.Empty, 0, LOOK_GUILD_MAX);
    }

    void OnClose(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// Closes the window and shows the map's window again.
    /// </summary>
    public void Close()
    {
        IcCommonUIManager.Instance.DeleteWindow(WINDOW_NAME);
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    /// <summary>
    /// Lists the guilds (entries guild0, guild1, ...): name, level and a join button.
    /// </summary>
    public void UpdateGuildList()
    {
        // Old entries are cleared first so that repeated calls do not stack duplicates.
        CUtil.DeleteAllChildren(m_guildGrid);
        List<stGuildData> guilds = CGameWorld.GetGuildDataManage().GetGuildList();
        for (int i = 0; i < guilds.Count; ++i)
        {
            GameObject go = CUtil.AddChild(m_guildGrid, m_guildPrefab);
            if (go == null)
            {
                // A failed AddChild skips that guild, but names still use i, so the entries could
                // read guild0, guild2.
                continue;
            }
            go.name = "guild" + i;
            SetChildLabel(go, "name", guilds[i].m_iStrName);
            SetChildLabel(go, "level", string.Format("Lv.{0}", guilds[i].m_iLvl));
            Transform join = go.transform.Find("join");
            if (join != null)
            {
                // The guild's id is bound to the listener and comes back as iGuildId in OnJoin.
                UIEventListener.Get(join.gameObject, guilds[i].m_iDataId).onClickIndex = OnJoin;
            }
        }
        UIGrid pGrid = m_guildGrid != null ? m_guildGrid.GetComponent<UIGrid>() : null;
        if (pGrid != null)
        {
            pGrid.Reposition();
        }
        if (m_tip != null)
        {
            // The tip is shown only for an empty list and is cleared otherwise.
            m_tip.text = guilds.Count == 0 ? Language.Get("TextNoGuild") : string.Empty;
        }
    }

    void OnJoin(GameObject go, int iGuildId)
    {
        CGameWorld.GetGuildDataManage().SendJoinGuild(iGuildId);
        // The message is pushed right after sending, without waiting for any reply.
        IcMessageQueue.PushMessage(Language.Get("TextGuildRequestSent"));
    }

    void OnCreate(GameObject go)
    {
        // Trimming makes a whitespace-only name such as "  " empty, so it is rejected below; the
        // declaration is not trimmed.
        string strName = m_nameInput != null ? m_nameInput.text.Trim() : string.Empty;
        if (string.IsNullOrEmpty(strName))
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseInputName"));
            return;
        }
        string strXuanYan = m_xuanYanInput != null ? m_xuanYanInput.text : string.Empty;
        CGameWorld.GetGuildDataManage().CheckGuildName(strName, strXuanYan, 0);
    }

    static void SetChildLabel(GameObject go, string strChild, string strText)
    {
        Transform child = go.transform.Find(strChild);
        // A missing child or label leaves the text unset without error.
        UILabel label = child != null ? child.GetComponent<UILabel>() : null;
        if (label != null)
        {
            label.text = strText;
        }
    }
}
