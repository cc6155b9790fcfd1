/*
 * Raises the role to level 30 with game-master rights, then challenges the first world boss from
 * the activity window. The fight must take place on map 501. Auto-fight is switched on if it is
 * off, and the test waits for the victory screen with the player ranked first for damage. The
 * finally block restores the original level.
 */
using Xunit;

/// <summary>The world boss: the boss of map 501 is fought from the herald's window and the damage ranking shown.</summary>
[Collection("2 jobs world boss")]
public class WorldBossTests
{
    [Fact]
    public void WorldBoss_Felled_ShowsTheDamageRanking()
    {
        GameSession.Start();
        GameSession.EnterCity();
        GameSession.Login.GameMasters.Add(CGameWorld.GetApp().UserName);
        CGameWorld.GetApp().GMPower = 1;
        int level = CGameWorld.MainRole().GetLevel();
        EquipTests.GameMaster("/level 30", "level 30");
        try
        {
            GameSession.Do("click UIRoot/CommonUI/cityui/menu/huodong", "click UIRoot/CommonUI/activitypanel/tabs/arena",
                "click UIRoot/CommonUI/activitypanel/pages/arena/worldboss");
            // The extra argument 60 is passed to WaitFor, as with the victory screen below.
            Assert.True(GameSession.WaitFor("worldbosspanel/boss1/name", 60), Player.Program.Screen());
            GameSession.Do("click UIRoot/CommonUI/worldbosspanel/boss1/challenge");
            Assert.True(GameSession.WaitFor("fightui/auto"), Player.Program.Screen());
            Assert.Equal(501, CGameWorld.GetMap().m_iId);

            // Auto-fight is a setting kept from the fights before: the button toggles it.
            if (!IcSystemConfig.autoFight)
            {
                GameSession.Do("click UIRoot/CommonUI/fightui/auto");
            }
            Assert.True(GameSession.WaitFor("combatsettlement/title: Victory", 60), Player.Program.Screen());
            // The player's own ranking line must show first place.
            Assert.Contains("bossdpsrank/mine: My place: 1", Player.Program.Screen());
            GameSession.Do("frames 60", "click UIRoot/CommonUI/combatsettlement/return");
            Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
        }
        finally
        {
            // Puts the level back to what it was before the test, even when an assert fails.
            EquipTests.GameMaster("/level " + level, "level " + level);
        }
    }
}
