/*
 * Tests the login client over loopback. A local TcpListener plays the server. The first test binds
 * handlers to CLoginNet, connects, and reads back the login frame the client wrote. It then sends
 * frames with a throwing handler, an unbound command and a null handler ahead of a bound one, to
 * show that dispatch keeps going past them. The second test answers the app's login with a
 * wrong-password reply and checks that the app marks the login for disconnect and prints a tip.
 * The constructor calls GameSession.Start before each test.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[Collection("3 net")]
public class NetTests
{
    public NetTests()
    {
        GameSession.Start();
    }

    /// <summary>
    /// Calls Process up to 400 times, 5 ms apart, so it waits at least about 2 s. It returns done()
    /// once more at the end, so a condition met on the last pass still counts as success.
    /// </summary>
    static bool ProcessUntil(CG_TCPSession net, Func<bool> done)
    {
        for (int i = 0; i < 400 && !done(); i++)
        {
            net.Process();
            System.Threading.Thread.Sleep(5);
        }
        return done();
    }

    /// <summary>
    /// Frames a packet as a short command followed by one string, which is the layout the handler
    /// for 500 reads back with ReadString.
    /// </summary>
    static void Send(Stream stream, short cmd, string text)
    {
        CG_CmdPacket packet = new CG_CmdPacket();
        packet.BeginWrite();
        packet.WriteShort(cmd);
        packet.WriteString(text);
        packet.WriteFrame(stream);
    }

    [Fact]
    public void LoginNet_SendsItsLoginThroughLoopback_AndKeepsDispatchingPastBadHandlers()
    {
        // Port 0 lets the system pick a free port, which is read back on the next lines.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        CLoginNet net = new CLoginNet();
        string received = null;
        net.BindCmd(500, (cmd, packet) => { received = packet.ReadString(); return true; });
        // Command 501 is bound to null and 502 to a throwing handler. Both are sent before 500
        // further down.
        net.BindCmd(501, null);
        net.BindCmd(502, (cmd, packet) => throw new InvalidOperationException("handler fault"));
        StringWriter log = new StringWriter();
        // Output and error are captured because the asserts search this log for the null-delegate
        // and handler-fault messages. The finally block restores both.
        TextWriter oldOut = Console.Out, oldErr = Console.Error;
        Console.SetOut(log);
        Console.SetError(log);
        try
        {
            CGameWorld.GetApp().UserName = "looper";
            CGameWorld.GetApp().UserPwd = "secret";
            Assert.True(net.Connect("127.0.0.1", port));
            using TcpClient server = listener.AcceptTcpClient();
            NetworkStream stream = server.GetStream();
            net.Process();
            // Waits until bytes are waiting on the server side, so ReadFrame below has a frame to
            // read.
            Assert.True(ProcessUntil(net, () => server.Available > 0));

            // The login the client wrote on connecting, read back on the other end.
            CG_CmdPacket login = CG_CmdPacket.ReadFrame(stream);
            // The login layout: command 1001, user name, password, then an sbyte.
            Assert.Equal(1001, login.ReadShort());
            Assert.Equal("looper", login.ReadString());
            Assert.Equal("secret", login.ReadString());
            Assert.Equal(38, login.ReadSByte());

            // A second connect while connected is refused.
            Assert.False(net.Connect("127.0.0.1", port));

            // A 3000-character payload, much larger than the other frames, checked to arrive whole
            // in the handler.
            string big = new string('x', 3000);
            // The bad frames go first, so received is only set if dispatch carried on past each of
            // them.
            Send(stream, 502, "throws");
            Send(stream, 499, "unbound");
            Send(stream, 501, "null handler");
            Send(stream, 500, big);
            Assert.True(ProcessUntil(net, () => received != null));
            Assert.Equal(big, received);
            Assert.Contains("delegate for cmdId=501 is null", log.ToString());
            Assert.Contains("handler fault", log.ToString());
        }
        finally
        {
            Console.SetOut(oldOut);
            Console.SetError(oldErr);
            net.Close();
            listener.Stop();
        }
    }

    [Fact]
    public void LoginReply_WrongPassword_ClosesTheLoginAndTellsTheUser()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        CGameWorld app = CGameWorld.GetApp();
        StringWriter log = new StringWriter();
        TextWriter oldOut = Console.Out;
        Console.SetOut(log);
        try
        {
            // ConnectLoginServer can return false. It is retried with one frame run between tries,
            // up to 100 times.
            for (int i = 0; i < 100 && !app.ConnectLoginServer("127.0.0.1", port); i++)
            {
                Player.Program.RunFrames(1);
            }
            using TcpClient server = listener.AcceptTcpClient();
            Assert.True(ProcessUntil(app.LoginNet, () => server.Available > 0));
            CG_CmdPacket.ReadFrame(server.GetStream());
            // Cleared after the client's login frame is read, so the assert at the end only passes
            // if handling the reply sets it again.
            app.LoginNet.m_bDisconnectLogin = false;

            CG_CmdPacket reply = new CG_CmdPacket();
            reply.BeginWrite();
            reply.WriteShort(1001);
            reply.WriteByte(SMsgLogin_Chat.LOGIN_IN_NOT_OK_PW);
            reply.WriteFrame(server.GetStream());
            // Runs frames until the "[tip]" line shows up in the captured output, up to 100
            // frames.
            for (int i = 0; i < 100 && !log.ToString().Contains("[tip]"); i++)
            {
                Player.Program.RunFrames(1);
            }
        }
        finally
        {
            Console.SetOut(oldOut);
            listener.Stop();
        }
        // Checked after the console is restored, on the app's login connection.
        Assert.True(app.LoginNet.m_bDisconnectLogin);
        Assert.Contains("[tip] " + Language.Get("error_login_pwd"), log.ToString());
    }
}
