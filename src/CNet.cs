/*
 * Abstract base for the client's TCP sessions: it tracks connection state, owns one reusable
 * outgoing packet, and dispatches each received packet by its leading short command id to a
 * delegate registered with BindCmd. Subclasses supply Login and override OnConnect and
 * OnDisconnect. State moves to ALREADY_CONNECT on connect and to ALREADY_LOGIN via OnLogin. It
 * goes back to UN_CONNECT on close or disconnect, the only state in which Connect proceeds.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using ICSharpCode.SharpZipLib.Zip.Compression;

public abstract class CNet : CG_TCPSession
{
    protected enum STATE
    {
        UN_CONNECT,
        ALREADY_CONNECT,
        LOGIN_NAME,
        LOGIN_PASSWORD,
        ALREADY_LOGIN
    } ;

    /// <summary>
    /// Login and BeginWrite callers all write into this one object, so each packet must be sent
    /// before another is begun.
    /// </summary>
    protected CG_CmdPacket mSendCommand;
    protected STATE mState;
    protected Dictionary<Int16, NETCMD_FUN> m_Bind;//命令(CNetCmd、Script)与对应操作(包括数据接收处理)一一关联

    /// <summary>
    /// Set to true after a failed connect, a close or a disconnect; only OnLogin clears it.
    /// </summary>
    public bool m_bDisconnectLogin;

    public CNet()
    {
        mSendCommand = new CG_CmdPacket();
        mSendCommand.SetSize(16 * 1024);
        m_Bind = new Dictionary<short, NETCMD_FUN>();
    }

    public  override bool Connect(String strHostIP, int iPort)
    {
        // mState starts at UN_CONNECT, the enum's zero value, so a new session can connect. After
        // a rejected login, the state stays ALREADY_CONNECT and this returns false.
        if (mState == STATE.UN_CONNECT && strHostIP != null)
        {
            return base.Connect(strHostIP, iPort);
        }

        return false;
    }

    public CG_CmdPacket BeginWrite()
    {
        mSendCommand.BeginWrite();
        return mSendCommand;
    }

    //成功发包后才等待接收数据处理
    public bool SendNew(CG_CmdPacket pPacket, EWaitType eType = default(EWaitType))
    {
        if (Send(pPacket))
        {
            CGameWorld.GetApp().WaitStart(eType);
            return true;
        }

        return false;
    }

    public bool Send(CG_CmdPacket pPacket)
    {
        return SendPacket(pPacket);
    }

    public void BindCmd(Int16 cmdID, NETCMD_FUN pFun)
    {
        m_Bind[cmdID] = pFun;
    }

    public abstract void Login(String strUsername, String strPassword, sbyte iStyle = 1);

    public virtual void OnLogin()
    {
        mState = STATE.ALREADY_LOGIN;
        m_bDisconnectLogin = false;
    }

    public virtual void OnRejectLogin()
    {
        mState = STATE.ALREADY_CONNECT;
    }

    public virtual void OnClose()
    {
        OnClose(true);
    }

    public virtual void OnClose(bool bMessage)
    {
        Close();
        mState = STATE.UN_CONNECT;
        m_bDisconnectLogin = true;
    }

    protected override void OnReceive(CG_CmdPacket packet)
    {
        // The handler receives the packet with the id already read, so its own reads start at the
        // payload.
        Int16 cmd = packet.ReadShort();
        DoCmd(cmd, packet);
    }

    protected override void OnDisconnect()
    {
        mState = STATE.UN_CONNECT;
        m_bDisconnectLogin = true;
    }

    protected override void OnConnect(Boolean ret)
    {
        if (ret)
        {
            mState = STATE.ALREADY_CONNECT;
            Login(CGameWorld.GetApp().UserName, CGameWorld.GetApp().UserPwd);
        }
        else
        {
            m_bDisconnectLogin = true;
        }
    }

    protected Boolean DoCmd(Int16 cmdID, CG_CmdPacket pPacket)
    {
        // Returns false for an unbound id, a null delegate or a handler that throws; exceptions
        // are logged and not rethrown.
        try
        {
            if (m_Bind.ContainsKey(cmdID))
            {
                NETCMD_FUN pFun = m_Bind[cmdID];
                if (pFun == null)
                {
                    IcLog.LogWarning(String.Format("delegate for cmdId={0} is null.", cmdID));
                    return false;
                }

                return m_Bind[cmdID](cmdID, pPacket);
            }
        }
        catch (Exception exc)
        {
            IcLog.LogError(exc);
        }

        return false;
    }
}
