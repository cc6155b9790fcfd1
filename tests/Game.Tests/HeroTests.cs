using Xunit;

/// <summary>The hero jobs: recruiting a second hero for its soul stones, advancing a hero.</summary>
[Collection("2 jobs heroes")]
public class HeroTests
{
    const int Archer = 2002;
    const int ArcherStones = 5004;

    public HeroTests()
    {
        GameSession.Start();
        GameSession.EnterCity();
    }

    static int Stones()
    {
        return CGameWorld.GetDebrisManage().GetDebrisCount(ArcherStones);
    }

    [Fact]
    public void Recruit_TakesTheSoulStonesOfTheDayAward_AndRefusesWithoutThem()
    {
        Assert.Null(CGameWorld.MainRole().FindServantByTypeId(Archer));
        CGameWorld.GetRoleManager().SendAddServant(Archer);
        GameSession.Do("frames 10");
        Assert.Null(CGameWorld.MainRole().FindServantByTypeId(Archer));

        GameSession.Do("click UIRoot/CommonUI/cityui/menu/huoyue", "click UIRoot/CommonUI/libaopanel/days/dayaward/take", "frames 10", "click UIRoot/CommonUI/libaopanel/close");
        Assert.Equal(10, Stones());
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/recruit", "click UIRoot/CommonUI/recruitpanel/servants/Archer Girl", "frames 10");
        Assert.NotNull(CGameWorld.MainRole().FindServantByTypeId(Archer));
        Assert.Equal(0, Stones());
        GameSession.Do("click UIRoot/CommonUI/recruitpanel/close");
        Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
    }
}
