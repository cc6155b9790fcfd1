/*
 * Drives an arena challenge through the UI and checks what the win changes. The hero first takes
 * the best equipment, then fights the listed rival on auto. The test then polls the arena data
 * until the player's rank moves. Reopening the arena page must show the rank one better and a
 * record of the win.
 */
using Xunit;

/// <summary>The arena: a challenge fought on the arena map and its result on the ranks and the records.</summary>
[Collection("2 jobs arena")]
public class ArenaTests
{
    [Fact]
    public void Arena_ChallengeWonWithTheBestEquipment_TakesTheRivalsRank()
    {
        GameSession.Start();
        GameSession.EnterCity();
        // Equips the best pieces and closes both panels, so the fight starts from the strongest
        // setup.
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/beibao", "click UIRoot/CommonUI/equippanel/hero/best", "frames 10",
            "click UIRoot/CommonUI/equippanel/back", "click UIRoot/CommonUI/attributepanel/buttons/close");
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/jingji");
        Assert.True(GameSession.WaitFor("arenarival/name: Rival "), Player.Program.Screen());
        // The rank is read before the fight; the later checks compare against it.
        int rank = CGameWorld.GetArenaDataManage().m_iMyRank;

        GameSession.Do("click UIRoot/CommonUI/activitypanel/content/arenapanel/rivals/arenarival/fight");
        Assert.True(GameSession.WaitFor("arenafight/countdown: 00:5"), Player.Program.Screen());
        GameSession.Do("frames 60", "click UIRoot/CommonUI/fightui/arenafight/auto");
        // Polls up to 60 rounds of 30 frames and stops as soon as the rank changes, so a lost or
        // stuck fight ends the loop rather than hanging.
        for (int i = 0; i < 60 && CGameWorld.GetArenaDataManage().m_iMyRank == rank; i++)
        {
            GameSession.Do("frames 30");
        }
        Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/jingji");
        // A win moves the player up one place: from rank 5 the page must show 4.
        Assert.True(GameSession.WaitFor("arenapanel/myrank: " + (rank - 1)), Player.Program.Screen());
        Assert.Contains("arenarival/name: Rival ", Player.Program.Screen());
        // The page opened again lists the fight's record.
        Assert.Matches("arenapanel/records: \\S+ " + Language.Get("TextWin") + " " + (rank - 1), Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/activitypanel/close");
    }
}
