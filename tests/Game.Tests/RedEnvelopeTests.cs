/*
 * Tests the red envelope event opened from the city's menu. The event time is switched on through
 * the server's scene. A shake below level 28 is refused with the level message. The test then sets
 * the role's level and its born hero's level to RedEnvelopeLevel on the server store. LoginAgain
 * makes the client read that new level. A second shake opens an envelope, and the test checks the
 * shown amount and the pool left. The event time is switched off at the end.
 */
using System.Net.Sockets;
using Xunit;

/// <summary>
/// The red envelope event from the city's button. It runs after the other jobs ("z"), as it
/// leaves the role at level 28.
/// </summary>
[Collection("2 jobs z red envelope")]
public class RedEnvelopeTests
{
    public RedEnvelopeTests()
    {
        GameSession.Start();
        GameSession.EnterCity();
    }

    /// <summary>
    /// Root path of the red envelope window, joined with "/shake" and "/close".
    /// </summary>
    const string Panel = "UIRoot/CommonUI/redenvelopePanel";

    /// <summary>Logs in again (after a second login of the account), so the role's level is read anew.</summary>
    static void LoginAgain()
    {
        string name = CGameWorld.MainRole().GetName();
        // A second login for the same account on the login port. The game answers by showing a
        // message box, which is closed before logging in through the login panel.
        using (TcpClient other = new TcpClient("127.0.0.1", GameSession.LoginPort))
        {
            CG_CmdPacket login = new CG_CmdPacket();
            login.BeginWrite();
            login.WriteShort(1001);
            login.WriteString(CGameWorld.GetApp().UserName);
            login.WriteString("pw");
            login.WriteByte(38);
            login.WriteByte(0);
            login.WriteFrame(other.GetStream());
            Assert.True(GameSession.WaitFor("messagebox/ok"), Player.Program.Screen());
        }
        GameSession.Do("click UIRoot/CommonUI/messagebox/ok");
        Assert.True(GameSession.WaitFor("loginpanel/login"), Player.Program.Screen());
        // The password typed is "pw", the same one the second connection sent.
        GameSession.Do("type UIRoot/CommonUI/loginpanel/password pw", "click UIRoot/CommonUI/loginpanel/login");
        // The login is done once the city shows the role's name again.
        Assert.True(GameSession.WaitFor("cityui/name: " + name), Player.Program.Screen());
    }

    [Fact]
    public void Shake_RefusedBelowLevel28_ThenOpensAnEnvelopeOfThePool()
    {
        GameSession.Start().Scene.CheckRedEnvelopeTime(true);
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/redenvelope");
        Assert.True(GameSession.WaitFor("remain: " + string.Format(Language.Get("FormatRedEnvelopeProgressiveNum"), "1000.00")), Player.Program.Screen());
        GameSession.Do("click " + Panel + "/shake");
        Assert.Contains(string.Format(Language.Get("FormatLvlOpen"), 28), Player.Program.Screen());
        GameSession.Do("click " + Panel + "/close");

        GameServer.RoleData role = GameSession.Start().Store.FindRole(CGameWorld.MainRole().m_iDataId);
        // The chained assignment sets the role level and the born hero's level on the server to
        // the same value.
        role.Level = role.FindHero(role.BornHeroDataId).Level = GameServer.SceneServer.RedEnvelopeLevel;
        LoginAgain();
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/redenvelope", "frames 10", "click " + Panel + "/shake", "shake", "frames 40");
        Assert.True(GameSession.WaitFor("messagebox/text: "), Player.Program.Screen());
        // The amount won is read from the role's player var, in hundredths. It must be between 1
        // and 2000.
        int cash = CGameWorld.MainRole().GetPlayerVar((int)EVarIndex.RedEnvelopeCashVar);
        Assert.InRange(cash, 1, 2000);
        // The message shows cash divided by 100 with two decimals. For example, 1234 is shown as
        // "12.34".
        Assert.Contains(string.Format(Language.Get("FormatRedEnvelopeAwardMoney"), (cash / 100f).ToString("f2")), Player.Program.Screen());
        // The client's remaining count must equal the server pool minus this draw.
        Assert.Equal(GameServer.SceneServer.RedEnvelopePool - cash, CGameWorld.GetUIDataManager().RedEnvelopeLeftNum);

        GameSession.Do("click UIRoot/CommonUI/messagebox/ok", "click " + Panel + "/close");
        // Turns the event time off again. This is outside a finally, so a failed assert leaves it
        // on.
        GameSession.Start().Scene.CheckRedEnvelopeTime(false);
    }
}
