/*
 * Runs one expedition stage as a game master at level 20. The stage number and currency are read
 * from stored attributes. The test picks the stage and first hero in the UI and lets the fight
 * run. It then checks that the stage counter rises by one, the currency by 3000, and that the
 * reward panel shows it. Finally, asking to restart and cancelling must keep the new stage.
 */
using Xunit;

/// <summary>The expedition: a stage set out from the activities window, fought and won.</summary>
[Collection("2 jobs expedition")]
public class ExpeditionTests
{
    [Fact]
    public void Expedition_StageWon_OpensTheNextStage()
    {
        GameSession.Start();
        GameSession.EnterCity();
        GameSession.Login.GameMasters.Add(CGameWorld.GetApp().UserName);
        CGameWorld.GetApp().GMPower = 1;
        // Sets level 20 through the team chat without waiting for an answer.
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/chat", "click UIRoot/CommonUI/citychat/tabs/team",
            "type UIRoot/CommonUI/citychat/input /level 20", "click UIRoot/CommonUI/citychat/send", "frames 10", "click UIRoot/CommonUI/citychat/close");
        int stage = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_YuanZhengLvl);

        string panel = "UIRoot/CommonUI/activitypanel/content/yuanzhengpanel/";
        // The stage button is named by the stored stage: with stage 3 it is "stages/s3".
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/huodong", "click UIRoot/CommonUI/activitypanel/tabs/challenge",
            "click UIRoot/CommonUI/activitypanel/pages/challenge/yuanzheng", "click " + panel + "stages/s" + stage, "click " + panel + "detail/go");
        Assert.True(GameSession.WaitFor("select/servants/yzthree/c0/name"), Player.Program.Screen());
        GameSession.Do("click " + panel + "select/servants/yzthree/c0", "click " + panel + "select/go");
        Assert.True(GameSession.WaitFor("fightui/auto"), Player.Program.Screen());
        // The stage's heroes fight by themselves; its last monster's fall ends it.
        int gold = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tongban);
        // Up to 60 rounds of 30 frames, ending as soon as the stored stage moves.
        for (int i = 0; i < 60 && CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_YuanZhengLvl) == stage; i++)
        {
            GameSession.Do("frames 30");
        }
        Assert.Equal(stage + 1, CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_YuanZhengLvl));
        Assert.Equal(gold + 3000, CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tongban));
        Assert.True(GameSession.WaitFor("fightSuccessPanel/items/slot/num: 3000"), Player.Program.Screen());
        Assert.Contains("fightSuccessPanel/items/slot/name: " + Language.Get("YongQiZhi"), Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/fightSuccessPanel/close");
        Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());

        // Starting over with a stage won asks first, and a cancel keeps the stage.
        GameSession.Do("frames 30", "click UIRoot/CommonUI/cityui/menu/huodong", "click UIRoot/CommonUI/activitypanel/tabs/challenge",
            "click UIRoot/CommonUI/activitypanel/pages/challenge/yuanzheng", "click " + panel + "restart");
        Assert.Contains("messagebox/text: " + Language.Get("Ask_Reeset_YuanZheng"), Player.Program.Screen());
        // Cancelling the restart must leave the stored stage at the won value.
        GameSession.Do("click UIRoot/CommonUI/messagebox/cancel", "frames 10");
        Assert.Equal(stage + 1, CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_YuanZhengLvl));
        GameSession.Do("click UIRoot/CommonUI/activitypanel/close");
    }
}
