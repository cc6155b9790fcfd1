using UnityEngine;
using Xunit;

/// <summary>The new-player guide of a new role, before the jobs of the city run.</summary>
[Collection("2 guide")]
public class GuideTests
{
    public GuideTests()
    {
        GameSession.Start();
        GameSession.EnterCity();
    }

    /// <summary>The guide step the server keeps with the role, once it has arrived there.</summary>
    static int SavedStep(int wanted)
    {
        GameServer.RoleData role = GameSession.Start().Store.FindRoleByName(CGameWorld.MainRole().GetName());
        for (int i = 0; i < 60 && role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_NewGuide] != wanted; i++)
        {
            Player.Program.RunFrames(1);
        }
        return role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_NewGuide];
    }

    [Fact]
    public void NewRole_PointerMovesOnTheGuidedClick_TheStepIsSaved_AndSkippingEndsIt()
    {
        GameObject pointer = GameObject.Find("UIRoot/CommonUI/cityui/newguide/pointer");
        Vector3 start = CGameWorld.FightRole().GetPosition();
        Assert.Equal(EGuideStep.EGS_Click_Task_Pathfinding, CGameWorld.GetGuideManager().GuideStep);
        Assert.True(pointer.activeInHierarchy);
        Assert.Equal(GameObject.Find("UIRoot/CommonUI/cityui/task").transform.position, pointer.transform.position);

        GameSession.Do("click UIRoot/CommonUI/cityui/task");
        Assert.True(GameSession.WaitFor("taskdialogpanel/ok"), Player.Program.Screen());
        GameSession.Do("frames 2");
        Assert.Equal(EGuideStep.EGS_Click_Task_Continue, CGameWorld.GetGuideManager().GuideStep);
        Assert.Equal(GameObject.Find("UIRoot/CommonUI/taskdialogpanel/ok").transform.position, pointer.transform.position);
        Assert.Equal((int)EGuideStep.EGS_Click_Task_Continue, SavedStep((int)EGuideStep.EGS_Click_Task_Continue));

        GameSession.Do("click UIRoot/CommonUI/taskdialogpanel/close", "click UIRoot/CommonUI/cityui/newguide/pointer/skip");
        Assert.False(pointer.activeInHierarchy);
        Assert.Equal((int)EGuideStep.EGS_NONE, SavedStep((int)EGuideStep.EGS_NONE));
        // The hero walks back from the task's NPC, so the city (and the server) keep it where it stood.
        CGameWorld.FightRole().RunTo(start, true, false);
        for (int i = 0; i < 300 && !CGameWorld.FightRole().TargetReached(start); i++)
        {
            Player.Program.RunFrames(1);
        }
    }
}
