/*
 * Bridges the game to a native Android SDK selected by an integer type. InitSDKType parses and
 * clamps that type, and InitSDK then creates a persistent GameObject that carries the callback
 * components. The pay, login, logout, exit, Facebook, event and role-submission methods each call
 * a matching Java method on the current Unity activity, but only when m_eSDKType is ESDK_EYOU or
 * ESDK_MOL; for other types they do nothing native. Update polls the game's login state every
 * frame and gathers the main role's data the first time login completes.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// SDK管理类
/// </summary>
public class SDKManager : MonoBehaviour {
    /// <summary>
    /// Valid SDK type values are 0 to 200 inclusive; SetSDKType maps anything outside that range to
    /// 0.
    /// </summary>
    const int MAX_SDK_NUM = 201;
    [HideInInspector]
    public ESDKType m_eSDKType = ESDKType.ESDK_def;         // SDK类型
    /// <summary>
    /// Latches true after the first frame that sees a completed login, so the role-data block in
    /// Update runs only once.
    /// </summary>
    bool isLoginOk;

    public void SetSDKType(int iVal)
    {
        // For example, -5 and 201 both become 0, while 200 is kept as it is.
        if(iVal < 0 || iVal >= MAX_SDK_NUM)
        {
            iVal = 0;
        }

        // The cast does not check that ESDKType defines the value, so an in-range but undefined
        // integer is stored as is and matches none of the switch cases below.
        m_eSDKType = (ESDKType)iVal;
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // With the default type no SDK is active, so the role-data step is skipped entirely.
        if (m_eSDKType != ESDKType.ESDK_def)
        {
            if (CGameWorld.GetApp().LoginAllOk && !isLoginOk)
            {
                isLoginOk = true;

                // These reads need a main role to exist, which the LoginAllOk check above is
                // relied on to guarantee.
                string roleid = CGameWorld.MainRole().m_iDataId.ToString();
                string roleName = CGameWorld.MainRole().GetName();
                string roleLevel = CGameWorld.MainRole().GetLevel().ToString();
                string zoneId = CGameWorld.GetApp().ServerId.ToString();
                string zoneName = CGameWorld.GetApp().serverName;
                string balance = CGameWorld.MainRole().GetVipMoney().ToString();
                string vip = CGameWorld.MainRole().GetVipLv().ToString();
                // 无帮派也要告知
                string partyName = string.IsNullOrEmpty(CGameWorld.MainRole().guildName) ? "无帮派" : CGameWorld.MainRole().guildName;

                // Builds a single-quoted, JSON-like object from the role fields, for example
                // {'roleid':'1001','roleName':'A',...,'partyName':'...'}.
                StringBuilder sb = new StringBuilder();
                sb.Append("{");
                sb.Append("'roleid':'" + roleid + "'");
                sb.Append(",'roleName':'" + roleName + "'");
                sb.Append(",'roleLevel':'" + roleLevel + "'");
                sb.Append(",'zoneId':'" + zoneId + "'");
                sb.Append(",'zoneName':'" + zoneName + "'");
                sb.Append(",'balance':'" + balance + "'");
                sb.Append(",'vip':'" + vip + "'");
                sb.Append(",'partyName':'" + partyName + "'");
                sb.Append("}");
            }
        }
	}

    // 初始化SDKType
    public void InitSDKType(string esdkType)
    {
        // int.Parse throws on null, non-numeric or out-of-range text before SetSDKType runs, so in
        // that case neither the type nor the SDK objects change.
        int sdkVal = int.Parse(esdkType);
        SetSDKType(sdkVal);
        // InitSDK must run after SetSDKType because it reads m_eSDKType to decide which components
        // to add.
        InitSDK();
    }

    // 初始化SDK
    // 开启各种SDK对象
    public void InitSDK()
    {
        // Each call creates a new object; DontDestroyOnLoad keeps it across scene loads so the
        // callback components attached to it stay alive.
        GameObject mainCamera = new GameObject("Main Camera");

        DontDestroyOnLoad(mainCamera);
        
        if (m_eSDKType != ESDKType.ESDK_def)
        {
            // Any non-default type gets SDKCallback, so ESDK_i_IAP ends up with both SDKCallback
            // and IOSIAPCallback.
            mainCamera.AddComponent<SDKCallback>();
        }

        // ios的自动开启IAPCallback(防止自己的地方没有开)
        if(m_eSDKType == ESDKType.ESDK_i_IAP)
        {
            mainCamera.AddComponent<IOSIAPCallback>();
        }
    }

    // 进入支付业务
    public void doPay(float price, int serverId)
    {
        // The order id is the serverId argument, an underscore, then ChannelCode and ChannelID
        // with no separator; for example, serverId 5 gives "5_" followed by those two values.
        string orderId = serverId + "_" + SDKCallback.ChannelCode + SDKCallback.ChannelID;
        IcLog.AddLogText("PAY——price:" + price + "  serverID:" + CGameWorld.GetApp().ServerId);
        // UnityPlayer.currentActivity is the running Android activity; the using blocks dispose
        // the JNI references once the call returns.
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Only ESDK_EYOU and ESDK_MOL reach the native side; any other type makes this
                // method do nothing after the activity lookup.
                switch (m_eSDKType)
                {
                    case ESDKType.ESDK_EYOU:
                        jo.Call("DoPay", price, orderId);
                        break;
                    case ESDKType.ESDK_MOL:
                        jo.Call("DoPay", price, orderId);
                        break;
                }
            }
        }
    }

    // 进入登陆业务
    public void DologinSDK()
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                switch (m_eSDKType)
                {
                    case ESDKType.ESDK_EYOU:
                        jo.Call("DoLogin");
                        break;
                    case ESDKType.ESDK_MOL:
                        jo.Call("DoLogin");
                        break;
                }
            }
        }
    }

    // 进入注销业务
    public void DoLogout()
    {
        // SDKCallback.ResetId runs before the native logout and runs for every SDK type, including
        // those that make no native call.
        SDKCallback.ResetId();

        IcLog.AddLogText("call ResetId...");

        using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                switch (m_eSDKType)
                {
                    case ESDKType.ESDK_EYOU:
                        jo.Call("DoLogout");
                        break;
                    case ESDKType.ESDK_MOL:
                        jo.Call("DoLogout");
                        break;
                }
            }
        }
    }

    // 处理sdk发过来的消息
    public void DoSomething(string szInfo)
    { 
        
    }

    // 进入退出业务
    public void doExit()
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                switch (m_eSDKType)
                {
                    case ESDKType.ESDK_EYOU:
                        jo.Call("DoExit");
                        break;
                    case ESDKType.ESDK_MOL:
                        jo.Call("DoExit");
                        break;
                    default:
                        break;
                }
            }
        }
    }

    public void SendTMLoginMsg()
    {
    }

    /// <summary>
    /// 向SDK提交游戏数据
    /// </summary>
    public void SubmitDate()
    {
        string roleid = CGameWorld.MainRole().m_iDataId.ToString();
        string roleName = CGameWorld.MainRole().GetName();
        string roleLevel = CGameWorld.MainRole().GetLevel().ToString();
        string zoneId = CGameWorld.GetApp().ServerId.ToString();
        string zoneName = CGameWorld.GetApp().serverName;

        // Unlike the other methods, the activity lookup happens inside each case, so other SDK
        // types make no JNI call at all.
        switch (m_eSDKType)
        {
            case ESDKType.ESDK_EYOU:
                using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        jo.Call("SubmitDate", roleid, zoneId);
                    }
                }
                break;
            case ESDKType.ESDK_MOL:
                using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        jo.Call("SubmitDate", roleid, zoneId);
                    }
                }
                break;
        }
    }

    public void DoLoinTencentType(int type)
    {
    }

    public void DoFaceBook()
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                switch (m_eSDKType)
                {
                    case ESDKType.ESDK_EYOU:
                        jo.Call("DoFaceBook");
                        break;
                    case ESDKType.ESDK_MOL:
                        jo.Call("DoFaceBook");
                        break;
                }
            }
        }
    }

    public void FBEventInfo(string eventname, string param)
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                switch (m_eSDKType)
                {
                    case ESDKType.ESDK_EYOU:
                        jo.Call("FBEventInfo", eventname, param);
                        break;
                    case ESDKType.ESDK_MOL:
                        jo.Call("FBEventInfo", eventname, param);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The activity's getAppInfo is called whatever the SDK type is.
    /// </summary>
    public string GetAppVersion()
    {
        try
        {
            using (AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    return jo.Call<string>("getAppInfo");
                }
            }
        }
        catch (System.Exception)
        {
        }
        // Any exception, such as running off Android or a missing Java method, makes the method
        // fall back to "1".
        return "1";
    }

    public string GetIPv6(string Host, string Port)
    {
        return Host + "&&ipv4";
    }
}
