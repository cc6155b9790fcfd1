/*
 * Client session that binds its own set of command ids to CNetReceiver handlers and, on
 * connecting, logs in with a 1001 packet. That packet carries DataId, the app's user name, NewPwd,
 * a literal zero int and the game handler's role name. DataId and NewPwd must be assigned before
 * the connection completes, because OnConnect sends the login immediately. A lost or failed
 * connection calls the game handler's DisconnectLogin, the counterpart of CLoginNet calling
 * DisconnectMap.
 */
using System;
using System.Net.Sockets;
using UnityEngine;

public class CMapNet : CNet
{
    public CMapNet()
    {
    }

    /// <summary>
    /// Ids 1001, 999, 977 and 1103 are also bound by CLoginNet, but each CNet instance has its own
    /// table, so here they reach the r2c handlers; for example, 1001 goes to net_r2c_login_ret.
    /// </summary>
    public void RegisterCmdFunction()
    {
        BindCmd(1001, new NETCMD_FUN(CNetReceiver.net_r2c_login_ret));
        BindCmd(999, new NETCMD_FUN(CNetReceiver.net_r2c_chat));
        BindCmd(1014, new NETCMD_FUN(CNetReceiver.net_r2c_update_attr));
        BindCmd(1010, new NETCMD_FUN(CNetReceiver.net_r2c_update_item));
        BindCmd(1045, new NETCMD_FUN(CNetReceiver.net_r2c_update_task));
        BindCmd(1050, new NETCMD_FUN(CNetReceiver.net_r2c_even));
        BindCmd(1023, new NETCMD_FUN(CNetReceiver.net_r2c_task));
        BindCmd(1040, new NETCMD_FUN(CNetReceiver.net_r2c_lifeskill));
        BindCmd(1042, new NETCMD_FUN(CNetReceiver.net_r2c_vip));
        BindCmd(1011, new NETCMD_FUN(CNetReceiver.net_r2c_add_item));
        BindCmd(1012, new NETCMD_FUN(CNetReceiver.net_r2c_remove_item));
        BindCmd(1008, new NETCMD_FUN(CNetReceiver.net_r2c_update_skill));
        BindCmd(1013, new NETCMD_FUN(CNetReceiver.net_r2c_use_item));
        BindCmd(1003, new NETCMD_FUN(CNetReceiver.net_r2c_begin_see));
        BindCmd(1004, new NETCMD_FUN(CNetReceiver.net_r2c_end_see));
        BindCmd(1005, new NETCMD_FUN(CNetReceiver.net_r2c_snapshot));
        BindCmd(1017, new NETCMD_FUN(CNetReceiver.net_r2c_teleport));
        BindCmd(1033, new NETCMD_FUN(CNetReceiver.net_r2c_killed));
        BindCmd(1025, new NETCMD_FUN(CNetReceiver.net_r2c_leave_game));
        BindCmd(1006, new NETCMD_FUN(CNetReceiver.net_r2c_pet_command));
        BindCmd(1038, new NETCMD_FUN(CNetReceiver.net_r2c_change_scene));
        BindCmd(1115, new NETCMD_FUN(CNetReceiver.net_r2c_dungeon));
        BindCmd(1111, new NETCMD_FUN(CNetReceiver.net_r2c_chengjiu));
        BindCmd(1041, new NETCMD_FUN(CNetReceiver.net_r2c_shop_item));
        BindCmd(1043, new NETCMD_FUN(CNetReceiver.net_r2c_use_skill));
        BindCmd(1016, new NETCMD_FUN(CNetReceiver.net_r2c_effect_list));
        BindCmd(1046, new NETCMD_FUN(CNetReceiver.net_r2c_show_other_type));
        BindCmd(1028, new NETCMD_FUN(CNetReceiver.net_r2c_relive));
        BindCmd(1035, new NETCMD_FUN(CNetReceiver.net_r2c_update_state_attr));
        BindCmd(1044, new NETCMD_FUN(CNetReceiver.net_r2c_skill_hp));
        BindCmd(1049, new NETCMD_FUN(CNetReceiver.net_r2c_skill_att));
        BindCmd(1054, new NETCMD_FUN(CNetReceiver.net_r2c_dixiao_hp));
        BindCmd(1031, new NETCMD_FUN(CNetReceiver.net_r2c_teshu_hp));
        BindCmd(1055, new NETCMD_FUN(CNetReceiver.net_r2c_fanshan_hp));
        BindCmd(1032, new NETCMD_FUN(CNetReceiver.net_r2c_fight_hp));
        BindCmd(1019, new NETCMD_FUN(CNetReceiver.net_r2c_level_up));
        BindCmd(1037, new NETCMD_FUN(CNetReceiver.net_r2c_show_type));
        BindCmd(1026, new NETCMD_FUN(CNetReceiver.net_r2c_team));
        BindCmd(977, new NETCMD_FUN(CNetReceiver.net_r2c_new_2_even));
        BindCmd(1051, new NETCMD_FUN(CNetReceiver.net_r2c_info));
        BindCmd(1039, new NETCMD_FUN(CNetReceiver.net_r2c_runscript));
        BindCmd(1103, new NETCMD_FUN(CNetReceiver.net_r2c_guild_command));
        BindCmd(1116, new NETCMD_FUN(CNetReceiver.net_r2c_challenge));
        BindCmd(1117, new NETCMD_FUN(CNetReceiver.net_r2c_libao));
        BindCmd(1048, new NETCMD_FUN(CNetReceiver.net_r2c_do_item));
        BindCmd((short)ECmdType.CMD_SOCIALITY, new NETCMD_FUN(CNetReceiver.net_r2c_sociality));
    }

    /// <summary>
    /// The role name is read from the game handler at send time, so it must already be set when the
    /// connection completes.
    /// </summary>
    public override void Login(string strUsername, string strPassword, sbyte iStyle = 0)
    {
        mSendCommand.BeginWrite();
        mSendCommand.WriteShort(1001);
        mSendCommand.WriteInt(DataId);
        mSendCommand.WriteString(strUsername);
        mSendCommand.WriteInt(NewPwd);
        mSendCommand.WriteInt(0);
        mSendCommand.WriteString(CGameWorld.GetGameHandler().m_roleName);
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
        IcLog.LogWarning("Disconnect from sceneServer.");
        CGameWorld.GetGameHandler().DisconnectLogin();
    }

    protected override void OnConnect(bool ret)
    {
        if (ret)
        {
            mState = STATE.ALREADY_CONNECT;
            // Unlike CLoginNet, no LoginType is passed here, so the default style 0 applies.
            Login(CGameWorld.GetApp().UserName, CGameWorld.GetApp().UserPwd);
        }
        else
        {
            // Returning to UN_CONNECT lets a later Connect call try again.
            m_bDisconnectLogin = true;
            mState = STATE.UN_CONNECT;
            CGameWorld.GetGameHandler().DisconnectLogin();
        }
    }

    /// <summary>
    /// Both auto-properties default to 0 and are written with WriteInt by Login.
    /// </summary>
    public Int32 DataId
    {
        get;
        set;
    }

    public Int32 NewPwd
    {
        get;
        set;
    }
}
