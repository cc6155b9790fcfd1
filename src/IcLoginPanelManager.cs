using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The login screen: account, password, the server list and the start button. Registered with
/// IcCommonUIManager while open; m_manager is the latest one opened. The server list comes from
/// the sections [Server1], [Server2], ... of config/config (keys id, name, ip, port, flag).
/// </summary>
public class IcLoginPanelManager : MonoBehaviour
{
    public static IcLoginPanelManager m_manager = null;

    private class ServerInfo
    {
        public int id;
        public string name;
        public string ip;
        public int port;
        public int flag;
    }

    [SerializeField] UIInput m_account;
    [SerializeField] UIInput m_password;
    /// <summary>Shows the chosen server.</summary>
    [SerializeField] UILabel m_serverName;
    /// <summary>Inactive item (a button with a label) copied once per server beside itself.</summary>
    [SerializeField] GameObject m_serverItem;
    [SerializeField] GameObject m_loginButton;

    private List<ServerInfo> m_servers = new List<ServerInfo>();
    private ServerInfo m_selected = null;

    /// <summary>
    /// The device's unique id, also used as account name when none was saved.
    /// </summary>
    public static string GetDeviceID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    void Awake()
    {
        m_manager = this;
        IcCommonUIManager.Instance.LoginPanelManage = this;
        LoadServers();
        if (m_account != null)
        {
            m_account.text = PlayerPrefs.GetString("username");
        }
    }

    void Start()
    {
        if (m_serverItem != null)
        {
            for (int i = 0; i < m_servers.Count; i++)
            {
                GameObject item = NGUITools.AddChild(m_serverItem.transform.parent.gameObject, m_serverItem);
                item.name = "server" + m_servers[i].id;
                item.SetActive(true);
                UILabel label = item.GetComponentInChildren<UILabel>();
                if (label != null)
                {
                    // The server's state from its flag: closed, open, busy or new.
                    label.text = string.Format("{0} ({1})", m_servers[i].name, Language.Get("ServerFlag_" + m_servers[i].flag));
                }
                UIEventListener.Get(item, i).onClickIndex = OnClickServer;
            }
        }
        SelectServer(m_servers.Count > 0 ? m_servers[0] : null);
        if (m_loginButton != null)
        {
            UIEventListener.Get(m_loginButton).onClick = OnClickLogin;
        }
    }

    void OnDestroy()
    {
        if (m_manager == this)
        {
            m_manager = null;
        }
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.LoginPanelManage == this)
        {
            IcCommonUIManager.Instance.LoginPanelManage = null;
        }
    }

    private void LoadServers()
    {
        TextAsset txt = Resources.Load(IcGameConfig.PathConfig, typeof(TextAsset)) as TextAsset;
        if (txt == null)
        {
            return;
        }
        IcIniFile ini = new IcIniFile(txt.text, IcGameConfig.PathConfig);
        for (int i = 1; ini.GetSection("Server" + i) != null; i++)
        {
            CIniSection section = ini.GetSection("Server" + i);
            ServerInfo info = new ServerInfo();
            int.TryParse(section.GetValue("id"), out info.id);
            info.name = section.GetValue("name") ?? string.Empty;
            info.ip = section.GetValue("ip");
            int.TryParse(section.GetValue("port"), out info.port);
            int.TryParse(section.GetValue("flag"), out info.flag);
            m_servers.Add(info);
        }
    }

    private void SelectServer(ServerInfo info)
    {
        m_selected = info;
        if (m_serverName != null)
        {
            m_serverName.text = info != null ? info.name : string.Empty;
        }
    }

    private void OnClickServer(GameObject go, int index)
    {
        SelectServer(m_servers[index]);
    }

    /// <summary>
    /// Connects to the chosen server's login server; CLoginNet sends the account and password
    /// once connected. A server that does not answer ends the wait with a message.
    /// </summary>
    private void OnClickLogin(GameObject go)
    {
        string strUser = m_account != null ? m_account.text.Trim() : string.Empty;
        if (string.IsNullOrEmpty(strUser))
        {
            IcMessageQueue.PushMessage(Language.Get("error_login_name"));
            return;
        }
        if (m_selected == null)
        {
            return;
        }
        if (m_selected.flag == 0)
        {
            IcMessageQueue.PushMessage(Language.Get("error_login_server_notstart"));
            return;
        }
        CGameWorld app = CGameWorld.GetApp();
        app.UserName = strUser;
        app.UserPwd = m_password != null ? m_password.text : string.Empty;
        app.ServerId = m_selected.id;
        app.serverName = m_selected.name;
        app.ServerIp = m_selected.ip;
        app.ServerPort = m_selected.port;
        if (!app.ConnectLoginServer(m_selected.ip, m_selected.port))
        {
            IcMessageBox.ShowMessage(Language.Get("error_login_server_notstart"));
            return;
        }
        // From here on the game is played through the server.
        CGameWorld.SetGameOnline();
        app.WaitStart(EWaitType.EWaitTypeLogin, OnLoginTimeout);
    }

    private void OnLoginTimeout()
    {
        CGameWorld.GetApp().LoginNet.OnClose(false);
        IcMessageBox.ShowMessage(Language.Get("error_login_server_notstart"));
    }

    /// <summary>
    /// Keeps the account that logged in, read back at the next start.
    /// </summary>
    public void SavePlayerPref()
    {
        PlayerPrefs.SetString("username", CGameWorld.GetApp().UserName);
    }

    /// <summary>
    /// Name of a server of the server list; flag reports its state (0 when unknown).
    /// </summary>
    public string GetServerNameByserverId(int iServerId, out int flag)
    {
        foreach (ServerInfo info in m_servers)
        {
            if (info.id == iServerId)
            {
                flag = info.flag;
                return info.name;
            }
        }
        flag = 0;
        return string.Empty;
    }
}
