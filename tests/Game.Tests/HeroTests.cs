using System.Linq;
using Xunit;

/// <summary>Recruiting a second hero for its soul stones.</summary>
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

    /// <summary>The first day's login award (2000 gold, 10 Archer soul stones, one Strengthening Stone), once.</summary>
    public static void TakeDayOneAward()
    {
        if ((CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_GetDayAward) & 2) == 0)
        {
            GameSession.Do("click UIRoot/CommonUI/cityui/menu/huoyue", "click UIRoot/CommonUI/libaopanel/days/dayaward/take", "frames 10", "click UIRoot/CommonUI/libaopanel/close");
        }
    }

    /// <summary>The place (1, 2...) of a hero's card among the owned ones of the roster on the screen.</summary>
    public static int Card(string name)
    {
        string[] names = System.Text.RegularExpressions.Regex.Matches(Player.Program.Screen(), @"have/heroitem/name: (.*)").Select(m => m.Groups[1].Value.Trim()).ToArray();
        return System.Array.IndexOf(names, name) + 1;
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

        TakeDayOneAward();
        Assert.Equal(10, Stones());
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/recruit", "click UIRoot/CommonUI/recruitpanel/servants/Archer Girl", "frames 10");
        Assert.NotNull(CGameWorld.MainRole().FindServantByTypeId(Archer));
        Assert.Equal(0, Stones());
        GameSession.Do("click UIRoot/CommonUI/recruitpanel/close");
        Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
    }

    /// <summary>Two Friendship Gifts given at level 40 (the training's gate): the favour level reached adds its favoraffect row, shown by the
    /// open training panel and by the attribute tab after it.</summary>
    [Fact]
    public void Training_RaisesTheAttributesByTheFavourLevelsRow()
    {
        GameSession.Login.GameMasters.Add(CGameWorld.GetApp().UserName);
        CGameWorld.GetApp().GMPower = 1;
        int level = CGameWorld.MainRole().GetLevel();
        EquipTests.GameMaster("/level 40", "level 40");
        try
        {
            EquipTests.GameMaster("/item 5009 2", "item 5009 x2");
            IcRole squire = CGameWorld.MainRole().GetBornServant();
            int hp = squire.GetValidAttr((int)IPD.MAX_HP), attack = squire.GetValidAttr((int)IPD.ATTACK), defence = squire.GetValidAttr((int)IPD.DEFENCE);
            GameSession.Do("click UIRoot/CommonUI/cityui/menu/juese");
            Assert.True(GameSession.WaitFor("have/heroitem/name: Squire"), Player.Program.Screen());
            GameSession.Do("click UIRoot/CommonUI/zhaohuanpanel/list/have/heroitem#" + Card("Squire"), "click UIRoot/CommonUI/attributepanel/buttons/attr",
                "click UIRoot/CommonUI/attributepanel/buttons/meili");
            // One gift a press (the courage sea's draws may have left more in the bag): favour 3 is level 2, 6 level 3. The open
            // panel redraws after each: the fire resist line's favour bonus (+1 a level) and the levels reached marked in the list.
            for (int favour = 2; favour <= 3; favour++)
            {
                GameSession.Do("click UIRoot/CommonUI/peiyangpanel/friendly/items/favoritem(Clone)");
                Assert.True(GameSession.WaitFor("friendly/favor: Favor level: [FF0000]" + favour), Player.Program.Screen());
                Assert.Matches(@"resist/fire: Fire resist \d+\[00FF00\]\(" + favour + @"\)", Player.Program.Screen());
                Assert.Equal(favour, System.Text.RegularExpressions.Regex.Matches(Player.Program.Screen(), "affects/.*/reached/label: Reached").Count);
            }
            // The attribute tab shown again draws the trained hero.
            GameSession.Do("click UIRoot/CommonUI/peiyangpanel/close");
            Assert.Contains("attrs/hp: Max HP: " + squire.GetValidAttr((int)IPD.MAX_HP), Player.Program.Screen());
            GameSession.Do("click UIRoot/CommonUI/attributepanel/buttons/close", "click UIRoot/CommonUI/zhaohuanpanel/close");
            Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
            stAffect row = CGameWorld.GetAffectManger().GetFavorAffect(squire.GetAttr((int)IPD.METIER), squire.GetAttr((int)IPD.FAMILARITY_LVL));
            Assert.True(row.iHpAugm > 0);
            Assert.Equal(hp + row.iHpAugm, squire.GetValidAttr((int)IPD.MAX_HP));
            Assert.Equal(attack + row.iAttackAugm, squire.GetValidAttr((int)IPD.ATTACK));
            Assert.Equal(defence + row.iDefAugm, squire.GetValidAttr((int)IPD.DEFENCE));
        }
        finally
        {
            EquipTests.GameMaster("/level " + level, "level " + level);
        }
    }
}

/// <summary>Advancing a hero's quality for the rolequality row's stone and gold.</summary>
[Collection("2 jobs heroes advance")]
public class HeroAdvanceTests
{
    public HeroAdvanceTests()
    {
        GameSession.Start();
        GameSession.EnterCity();
    }

    [Fact]
    public void Advance_TakesTheStoneAndGold_AndTheNextNeedsAHigherLevel()
    {
        HeroTests.TakeDayOneAward();
        IcRole squire = CGameWorld.MainRole().GetBornServant();
        int gold = CGameWorld.MainRole().GetSaveAttr(0);
        Assert.Equal(0, squire.GetAttr((int)IPD.QUALITY));
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/juese");
        Assert.True(GameSession.WaitFor("have/heroitem/name: Squire"), Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/zhaohuanpanel/list/have/heroitem#" + HeroTests.Card("Squire"), "click UIRoot/CommonUI/attributepanel/buttons/jinjie");
        Assert.Contains("jinjie/down/matnum: 1/1", Player.Program.Screen());

        GameSession.Do("click UIRoot/CommonUI/attributepanel/lvltwo/jinjie/buttons/jinjie", "frames 10");
        Assert.Equal(1, squire.GetAttr((int)IPD.QUALITY));
        Assert.Equal(gold - 500, CGameWorld.MainRole().GetSaveAttr(0));
        Assert.Equal(0, ((CBaseCreature)CGameWorld.MainRole()).GetBackPack().Count(4001));
        // The window shown again for the next tier holds one material slot, not one more each time.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Player.Program.Screen(), "jinjie/down/mat/slot/name"));

        GameSession.Do("click UIRoot/CommonUI/attributepanel/lvltwo/jinjie/buttons/jinjie", "frames 10");
        Assert.Equal(1, squire.GetAttr((int)IPD.QUALITY));
        GameSession.Do("click UIRoot/CommonUI/attributepanel/lvltwo/jinjie/buttons/close", "click UIRoot/CommonUI/attributepanel/buttons/close",
            "click UIRoot/CommonUI/zhaohuanpanel/close");
        Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
    }
}
