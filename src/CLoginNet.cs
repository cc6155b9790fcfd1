/*
 * Client session that maps incoming command ids to CNetReceiver handlers and, as soon as its
 * socket connects, sends a 1001 login packet built from the app's stored user name, password and
 * login type. When this link drops or fails to connect, it also calls the game handler's
 * DisconnectMap.
 */
using UnityEngine;



public class CLoginNet : CNet
{
    public CLoginNet()
    {

    }

    /// <summary>
    /// Call this before traffic arrives. DoCmd returns false for any id with no entry, and binding
    /// an id again replaces its handler.
    /// </summary>
    public void RegisterCmdFunction()
    {
        BindCmd(1001, new NETCMD_FUN(CNetReceiver.net_r2c_login_chat));
        BindCmd(1100, new NETCMD_FUN(CNetReceiver.net_l2c_login_server));
        BindCmd(1104, new NETCMD_FUN(CNetReceiver.net_l2c_friend_command));
        BindCmd(999, new NETCMD_FUN(CNetReceiver.net_l2c_chat));
        BindCmd(2024, new NETCMD_FUN(CNetReceiver.net_l2c_team));
        BindCmd(2004, new NETCMD_FUN(CNetReceiver.net_l2c_even));
        BindCmd(1103, new NETCMD_FUN(CNetReceiver.net_l2c_guild_command));
        BindCmd(977, new NETCMD_FUN(CNetReceiver.net_l2c_new_2_even));
        BindCmd((short)ECmdType.CMD_DOBJECT, new NETCMD_FUN(CNetReceiver.net_l2c_dobject));
    }

    public override void Login(string strUsername, string strPassword, sbyte iStyle = 1)
    {
        mSendCommand.BeginWrite();
        // Both layouts start with command 1001 and carry byte 38 then iStyle. For style 33, the
        // second string is the CUtil.Md5 digest of a fixed literal and strPassword is appended
        // last; otherwise strPassword is the second string.
        if (iStyle == 33)
        {
            mSendCommand.WriteShort(1001);
            mSendCommand.WriteString(strUsername);
            mSendCommand.WriteString(CUtil.Md5("123456"));
            mSendCommand.WriteByte((sbyte)38);
            mSendCommand.WriteByte(iStyle);
            mSendCommand.WriteString(strPassword);
        }
        else
        {
            mSendCommand.WriteShort(1001);
            mSendCommand.WriteString(strUsername);
            mSendCommand.WriteString(strPassword);
            mSendCommand.WriteByte((sbyte)38);
            mSendCommand.WriteByte(iStyle);
        }
        Send(mSendCommand);
    }

    public override void OnLogin()
    {
        base.OnLogin();
    }

    public override void OnRejectLogin()
    {
        base.OnRejectLogin();
    }

    public override void OnClose()
    {
        base.OnClose();
    }

    public override void OnClose(bool bMessage)
    {
        base.OnClose(bMessage);
        if (bMessage)
        {
        }
    }

    protected override void OnDisconnect()
    {
        base.OnDisconnect();
        CGameWorld.GetGameHandler().DisconnectMap();
    }

    protected override void OnConnect(bool ret)
    {
        if (ret)
        {
            mState = STATE.ALREADY_CONNECT;
            // The login is sent at once, so the app's UserName, UserPwd and LoginType must be set
            // before Connect is called.
            Login(CGameWorld.GetApp().UserName, CGameWorld.GetApp().UserPwd, CGameWorld.GetApp().LoginType);
        }
        else
        {
            m_bDisconnectLogin = true;
            mState = STATE.UN_CONNECT;
            CGameWorld.GetGameHandler().DisconnectMap();
        }
    }

    private void WaitMessageBox()
    {
        IcMessageBox.ShowMessage(Language.Get("error_login_server_notstart"));
    }

    /// <summary>
    /// Both overloads resend the login over the current socket without reconnecting; this one
    /// ignores arg.
    /// </summary>
    private void LoginAgain(object[] arg)
    {
        OnConnect(true);
    }
    public void LoginAgain()
    {
        OnConnect(true);
    }
}
