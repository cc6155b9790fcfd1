/*
 * Covers two cross-cutting behaviours. One is the on-screen tip: it shows a refusal for chat below
 * the required level and disappears after a wait. The other is the kick path: a second login of
 * the same user over a raw socket closes the city. A message box then leads back to the login
 * panel, and logging in again reaches the city.
 */
using System.Net.Sockets;
using Xunit;

/// <summary>What every job rests on: the tips on the screen, and a login again after a kick.</summary>
[Collection("2 jobs common")]
public class CommonTests
{
    /// <summary>
    /// Each test gets a fresh instance, so each starts in the city.
    /// </summary>
    public CommonTests()
    {
        GameSession.Start();
        GameSession.EnterCity();
    }

    [Fact]
    public void Tip_ChatBelowItsLevel_IsRefusedOnTheScreen_AndGoesAfterAWhile()
    {
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/chat", "type UIRoot/CommonUI/citychat/input hello", "click UIRoot/CommonUI/citychat/send");
        Assert.Matches("UIRoot/CommonUI/tips: .*You can chat from level 18.", Player.Program.Screen());
        // After 120 frames the tip must have vanished from the screen dump.
        GameSession.Do("frames 120");
        Assert.DoesNotContain("UIRoot/CommonUI/tips", Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/citychat/close");
    }

    [Fact]
    public void Kick_BySecondLogin_ClosesTheCity_AndLoggingInAgainReachesIt()
    {
        string user = CGameWorld.GetApp().UserName, name = CGameWorld.MainRole().GetName();
        // A second connection to the login port sends a login for the same user name, which should
        // make the server kick the running client.
        using (TcpClient other = new TcpClient("127.0.0.1", GameSession.LoginPort))
        {
            CG_CmdPacket login = new CG_CmdPacket();
            login.BeginWrite();
            login.WriteShort(1001);
            login.WriteString(user);
            login.WriteString("pw");
            // The packet writes id 1001, user, password, then bytes 38 and 0.
            login.WriteByte(38);
            login.WriteByte(0);
            login.WriteFrame(other.GetStream());
            // The repeat-login message box appears on the game client, not on this socket.
            Assert.True(GameSession.WaitFor("messagebox/text: " + Language.Get("error_login_repeat")), Player.Program.Screen());
        }
        GameSession.Do("click UIRoot/CommonUI/messagebox/ok");
        Assert.True(GameSession.WaitFor("loginpanel/login"), Player.Program.Screen());
        // The city UI must be gone once the kick returns the client to login.
        Assert.DoesNotContain("cityui", Player.Program.Screen());

        GameSession.Do("type UIRoot/CommonUI/loginpanel/password pw", "click UIRoot/CommonUI/loginpanel/login");
        Assert.True(GameSession.WaitFor("cityui/name: " + name), Player.Program.Screen());
        // Thirty more frames must leave no loading panel behind.
        GameSession.Do("frames 30");
        Assert.DoesNotContain("loadingpanel", Player.Program.Screen());
    }
}
