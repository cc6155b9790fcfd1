using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on the UI root. Keeps the open windows by name (IcCommonUIManager opens and closes them),
/// the waiting panel shown while a request is out, the loading screen, and the chat and NPC-task
/// data shared by several screens. It opens the screen of each game status the game world moves
/// to (login, role creation, play).
/// </summary>
public class IcUIManager : MonoBehaviour
{
    /// <summary>
    /// View names of the waiting (reconnect) panel and of the loading screen under the UI folder.
    /// </summary>
    public const string RECONNECT_PANEL = "reconnectpanel";
    public const string LOADING_PANEL = "loadingpanel";
    /// <summary>
    /// Window names of the start: the resource update panel, the login and the role creation screen.
    /// </summary>
    public const string UPDATE_PANEL = "resourceUpdatePanel";
    public const string LOGIN_PANEL = "loginpanel";
    public const string CREATE_ROLE_PANEL = "createrolepanel";

    private Dictionary<string, GameObject> m_windows = new Dictionary<string, GameObject>();
    private GameObject m_reconnectPanel = null;
    private GameObject m_loadingPanel = null;

    private IcChatUIData m_chatUIData = new IcChatUIData();
    private IcChatInfoData m_sendChatData = new IcChatInfoData();
    private IcTaskForNpc m_npcTaskManage = new IcTaskForNpc();

    /// <summary>
    /// Makes sure the common UI manager exists under the root; the windows are opened under it.
    /// </summary>
    public bool Init()
    {
        if (IcCommonUIManager.Instance == null)
        {
            IcCommonUIManager common = GetComponentInChildren<IcCommonUIManager>();
            if (common == null)
            {
                GameObject go = new GameObject("CommonUI");
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.layer = gameObject.layer;
                common = go.AddComponent<IcCommonUIManager>();
            }
        }
        return IcCommonUIManager.Instance != null;
    }

    /// <summary>
    /// Called once a frame by the game world: follows the game status, forgets windows that were
    /// destroyed directly.
    /// </summary>
    public void OnUpdate()
    {
        UpdateGameStatus();
        List<string> removed = null;
        foreach (KeyValuePair<string, GameObject> pair in m_windows)
        {
            if (pair.Value == null)
            {
                if (removed == null)
                {
                    removed = new List<string>();
                }
                removed.Add(pair.Key);
            }
        }
        if (removed != null)
        {
            for (int i = 0; i < removed.Count; i++)
            {
                m_windows.Remove(removed[i]);
            }
        }
    }

    public bool IsHasWindow(string strName)
    {
        return GetWindow(strName) != null;
    }

    public GameObject GetWindow(string strName)
    {
        GameObject win;
        if (string.IsNullOrEmpty(strName) || !m_windows.TryGetValue(strName, out win))
        {
            return null;
        }
        if (win == null)
        {
            m_windows.Remove(strName);
            return null;
        }
        return win;
    }

    /// <summary>
    /// Registers an opened window under its name (used by IcCommonUIManager).
    /// </summary>
    public void AddWindow(string strName, GameObject win)
    {
        m_windows[strName] = win;
    }

    /// <summary>
    /// Forgets a window and returns it, or null when none was open under that name.
    /// </summary>
    public GameObject RemoveWindow(string strName)
    {
        GameObject win = GetWindow(strName);
        m_windows.Remove(strName);
        return win;
    }

    /// <summary>
    /// Names of all windows currently open.
    /// </summary>
    public List<string> GetWindowNames()
    {
        OnUpdate();
        return new List<string>(m_windows.Keys);
    }

    /// <summary>
    /// Shows or hides the whole window layer.
    /// </summary>
    public void ShowUI(bool bShow)
    {
        if (IcCommonUIManager.Instance != null)
        {
            IcCommonUIManager.Instance.gameObject.SetActive(bShow);
        }
    }

    /// <summary>
    /// Shows or hides the waiting panel; it is loaded from the UI folder the first time.
    /// </summary>
    public void ShowWaiting(bool bShow)
    {
        if (m_reconnectPanel == null)
        {
            if (!bShow)
            {
                return;
            }
            m_reconnectPanel = LoadPanel(RECONNECT_PANEL);
            if (m_reconnectPanel == null)
            {
                return;
            }
        }
        m_reconnectPanel.SetActive(bShow);
    }

    /// <summary>
    /// The waiting panel (holding IcWaitConnect), or null before it was first shown.
    /// </summary>
    public Transform GetReconnectPanel()
    {
        return m_reconnectPanel != null ? m_reconnectPanel.transform : null;
    }

    /// <summary>
    /// Shows the loading screen over everything, e.g. while logging in again.
    /// </summary>
    public void ShowLoading()
    {
        if (m_loadingPanel == null)
        {
            m_loadingPanel = LoadPanel(LOADING_PANEL);
            if (m_loadingPanel == null)
            {
                return;
            }
        }
        m_loadingPanel.SetActive(true);
    }

    /// <summary>
    /// The game world's next status became current: its screen opens. Entering play shows the
    /// loading screen until the map and the fighting role are loaded.
    /// </summary>
    private void UpdateGameStatus()
    {
        CGameWorld app = CGameWorld.GetApp();
        if (m_loadingPanel != null && m_loadingPanel.activeSelf && app.CurrentGameStatus == EGameStatusType.EGameStatusPlay)
        {
            // The loads the loading screen waits for, the map and then the fighting role, show
            // as its progress.
            bool bMap = CGameWorld.GetMap() != null && CGameWorld.GetMap().IsLoaded();
            bool bRole = bMap && CGameWorld.FightRole().IsLoaded();
            if (IcLoading.Instance != null)
            {
                IcLoading.Instance.SetProgress((bMap ? 0.5f : 0f) + (bRole ? 0.5f : 0f));
            }
            if (bRole)
            {
                m_loadingPanel.SetActive(false);
            }
        }
        EGameStatusType next = app.NextGameStatus;
        if (next == app.CurrentGameStatus)
        {
            return;
        }
        app.CurrentGameStatus = next;
        IcCommonUIManager common = IcCommonUIManager.Instance;
        switch (next)
        {
            case EGameStatusType.EGameStatusAccountInput:
                // Back to the login screen: the game's windows close, but for the message that
                // tells why (a kick by another login).
                foreach (string strName in GetWindowNames())
                {
                    if (strName != LOGIN_PANEL && strName != IcMessageBox.WINDOW_NAME)
                    {
                        common.DeleteWindow(strName);
                    }
                }
                if (m_loadingPanel != null)
                {
                    m_loadingPanel.SetActive(false);
                }
                common.ShowWindow(LOGIN_PANEL, EWindowOpenType.EWT_None, false);
                break;
            case EGameStatusType.EGameStatusCreateRole:
                common.SetWindow(LOGIN_PANEL, false);
                common.ShowWindow(CREATE_ROLE_PANEL, EWindowOpenType.EWT_None, false);
                break;
            case EGameStatusType.EGameStatusPlay:
                // The login screen stays (hidden): the server names are read from it in play.
                common.SetWindow(LOGIN_PANEL, false);
                common.DeleteWindow(CREATE_ROLE_PANEL);
                ShowLoading();
                break;
        }
    }

    public IcChatUIData GetChatUIData()
    {
        return m_chatUIData;
    }

    public IcChatInfoData GetSendChatData()
    {
        return m_sendChatData;
    }

    public IcTaskForNpc GetNpcTaskManage()
    {
        return m_npcTaskManage;
    }

    private GameObject LoadPanel(string strName)
    {
        Object prefab = Resources.Load(IcCommonUIManager.UI_PATH + strName);
        if (prefab == null)
        {
            Debug.LogWarning("UI view not found: " + strName);
            return null;
        }
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go == null)
        {
            return null;
        }
        go.name = strName;
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }
}
