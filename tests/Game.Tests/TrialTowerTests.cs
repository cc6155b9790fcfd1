/*
 * Raises the role to level 20 with game-master rights, then starts the trial tower from the
 * activity window. After auto-fight is turned on, the test waits for wave 2, leaves the fight and
 * returns to the city.
 */
using Xunit;

/// <summary>The trial tower: a floor won on the tower map opens the next one.</summary>
[Collection("2 jobs trial tower")]
public class TrialTowerTests
{
    [Fact]
    public void TrialTower_FloorWon_OpensTheNextFloor()
    {
        GameSession.Start();
        GameSession.EnterCity();
        GameSession.Login.GameMasters.Add(CGameWorld.GetApp().UserName);
        CGameWorld.GetApp().GMPower = 1;
        // The level is raised so the trial can be entered. This test does not put it back.
        EquipTests.GameMaster("/level 20", "level 20");
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/huodong", "click UIRoot/CommonUI/activitypanel/tabs/challenge",
            "click UIRoot/CommonUI/activitypanel/pages/challenge/trial", "click UIRoot/CommonUI/activitypanel/content/trialpanel/challenge");
        Assert.True(GameSession.WaitFor("fightui/auto"), Player.Program.Screen());
        Assert.Equal(1, CGameWorld.GetMap().currentWave);

        GameSession.Do("click UIRoot/CommonUI/fightui/auto");
        // Runs 30 frames at a time, up to 60 times, until the wave moves past 1.
        for (int i = 0; i < 60 && CGameWorld.GetMap().currentWave == 1; i++)
        {
            GameSession.Do("frames 30");
        }
        Assert.Equal(2, CGameWorld.GetMap().currentWave);
        // The new floor's monsters are alive right after the wave changes.
        Assert.False(CGameWorld.GetMap().IsMonsterAllDead());
        GameSession.Do("click UIRoot/CommonUI/fightui/leave", "click UIRoot/CommonUI/fightui/pause/return");
        Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
    }
}
