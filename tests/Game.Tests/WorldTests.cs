using Xunit;

/// <summary>The city's world: the task NPC seen, tapped, and its script run.</summary>
[Collection("2 jobs world")]
public class WorldTests
{
    public WorldTests()
    {
        GameSession.Start();
        GameSession.EnterCity();
    }

    [Fact]
    public void TaskNpc_Tapped_RunsItsScript_WhichOpensItsTaskDialog()
    {
        Assert.True(GameSession.WaitFor("hud_3004001/title: #c03Village Elder/c"), Player.Program.Screen());
        Assert.Equal(string.Empty, GameSession.Do("tap Roles/Village Elder"));
        Assert.True(GameSession.WaitFor("taskdialogpanel/npc: Village Elder"), Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/taskdialogpanel/close");
    }
}
