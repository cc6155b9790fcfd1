using UnityEngine;

/// <summary>
/// The login screen: account, server choice and the start button. Registered with
/// IcCommonUIManager while open; m_manager is the latest one opened.
/// </summary>
public class IcLoginPanelManager : MonoBehaviour
{
    public static IcLoginPanelManager m_manager = null;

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

    /// <summary>
    /// Keeps the account that logged in, read back at the next start.
    /// </summary>
    public void SavePlayerPref()
    {
        PlayerPrefs.SetString("username", CGameWorld.GetApp().UserName);
    }

    /// <summary>
    /// Name of a server of the server list; flag reports its state.
    /// </summary>
    public string GetServerNameByserverId(int iServerId, out int flag)
    {
        throw new System.NotImplementedException();
    }
}
