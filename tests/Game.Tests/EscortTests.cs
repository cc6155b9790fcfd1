/*
 * Enters the escort from the activities window and checks the daily counters. The escort's own
 * count drops by one, while the treasure and world-boss counts stay as they were. It then leaves
 * the map and returns to the city.
 */
using Xunit;

/// <summary>The escort of the activities window: its map, and its try of the day taken from its own digit.</summary>
[Collection("2 jobs escort")]
public class EscortTests
{
    [Fact]
    public void Escort_EnteredFromTheActivities_TakesOnlyAnEscortTry()
    {
        GameSession.Start();
        GameSession.EnterCity();
        IcPlayer role = CGameWorld.MainRole();
        int day = (int)EPlayerDayEx.EPlayerDayEx_Get;
        // Reads three daily counters in slots 1, 8 and the world boss's before entering.
        int escort = role.GetDoEven(day, 1), treasure = role.GetDoEven(day, 8), boss = role.GetDoEven(day, (int)DAILY_EVEN.DE_WORLD_BOSS);
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/huodong", "click UIRoot/CommonUI/activitypanel/pages/copies/husong");
        Assert.True(GameSession.WaitFor("fightui/auto"), Player.Program.Screen());
        Assert.True(CGameWorld.GetMap().IsEscortMap());
        // Only the escort counter is used; the next two asserts prove the others unchanged.
        Assert.Equal(escort - 1, role.GetDoEven(day, 1));
        Assert.Equal(treasure, role.GetDoEven(day, 8));
        Assert.Equal(boss, role.GetDoEven(day, (int)DAILY_EVEN.DE_WORLD_BOSS));

        // Leaving is confirmed through the pause menu and a message box.
        GameSession.Do("click UIRoot/CommonUI/fightui/leave", "click UIRoot/CommonUI/fightui/pause/return", "click UIRoot/CommonUI/messagebox/ok");
        Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
    }
}
