using Xunit;

/// <summary>The jobs a user starts from the city, each through the screens and the server stand-in.</summary>
[Collection("2 jobs")]
public class JobTests
{
    public JobTests()
    {
        GameSession.Start();
        GameSession.EnterCity();
    }

    [Fact]
    public void Mail_TakingTheMoneyMail_PaysItAndRemovesIt()
    {
        GameSession.Do("click UIRoot/CommonUI/cityui/handle/mail");
        Assert.True(GameSession.WaitFor("mails/mail1/slot/slot/num: 5000"), Player.Program.Screen());
        int money = CGameWorld.MainRole().GetSaveAttr(0);

        GameSession.Do("click UIRoot/CommonUI/mailpanel/mails/mail1/button", "frames 10");
        Assert.Equal(money + 5000, CGameWorld.MainRole().GetSaveAttr(0));
        Assert.DoesNotContain("slot/num: 5000", Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/mailpanel/close");
    }

    [Fact]
    public void Guild_FoundedFromTheCity_ShowsItsLeader()
    {
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/gonghui",
            "type UIRoot/CommonUI/guildpanel/create/name Knights",
            "click UIRoot/CommonUI/guildpanel/create/ok");
        Assert.True(GameSession.WaitFor("myguildpanel/info/name: Knights"), Player.Program.Screen());
        Assert.Contains("Leader", Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/myguildpanel/close");
    }
}
