/*
 * Logs a new account in through the login screen, checks that the create-role screen refuses bad
 * names, then creates a role by typed name and checks it reaches the city with a new role's
 * stamina shown.
 */
using Xunit;

/// <summary>
/// Under RunOrderer's ordinal sort, "1 start" runs before every "2 …" collection, so those find the
/// city already open.
/// </summary>
[Collection("1 start")]
public class StartTests
{
    public StartTests()
    {
        // No EnterCity here: this test does the login and role creation itself.
        GameSession.Start();
    }

    [Fact]
    public void NewAccount_CreatesARoleWithTheTypedName_AndReachesTheCity()
    {
        Assert.True(CGameWorld.GetApp().init);

        GameSession.Do("type UIRoot/CommonUI/loginpanel/account newcomer",
            "type UIRoot/CommonUI/loginpanel/password pw",
            "click UIRoot/CommonUI/loginpanel/login");
        Assert.True(GameSession.WaitFor("createrolepanel/create"), Player.Program.Screen());

        // An empty and a banned name are refused: the create-role screen stays.
        GameSession.Do("click UIRoot/CommonUI/createrolepanel/create",
            "type UIRoot/CommonUI/createrolepanel/name gm_lord",
            "click UIRoot/CommonUI/createrolepanel/create",
            "frames 15");
        // After the fifteen frames, the create button still showing and no city means both names
        // were refused.
        Assert.Contains("createrolepanel/create", Player.Program.Screen());
        Assert.DoesNotContain("cityui", Player.Program.Screen());

        GameSession.Do("type UIRoot/CommonUI/createrolepanel/name Aster",
            "click UIRoot/CommonUI/createrolepanel/create");
        Assert.True(GameSession.WaitFor("cityui/name: Aster"), Player.Program.Screen());
        Assert.Equal("Aster", CGameWorld.MainRole().GetName());
        // A new role's stamina and endurance, endurance at 0 too.
        Assert.True(GameSession.WaitFor("cityui/naili: 0/30"), Player.Program.Screen());
        Assert.Contains("cityui/tili: 100/100", Player.Program.Screen());
    }
}
