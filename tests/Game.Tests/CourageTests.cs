/*
 * Plays one courage-sea stage through the UI as a game master raised to level 30. It checks that
 * the stored stage counter rises by one and that cards are dealt. One card can be drawn, and a
 * second is refused. The original level is restored in a finally block whatever the outcome.
 */
using Xunit;

/// <summary>The courage sea: a stage chosen, fought and won, then the card draw after the fight.</summary>
[Collection("2 jobs courage")]
public class CourageTests
{
    /// <summary>
    /// Sends a command on the team channel and waits only 10 frames; unlike the helper in
    /// EquipTests, it does not check for an answer.
    /// </summary>
    static void GameMaster(string command)
    {
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/chat", "click UIRoot/CommonUI/citychat/tabs/team",
            "type UIRoot/CommonUI/citychat/input " + command, "click UIRoot/CommonUI/citychat/send", "frames 10", "click UIRoot/CommonUI/citychat/close");
    }

    [Fact]
    public void Courage_StageWon_DealsCards_OneIsDrawn_AndNoSecond()
    {
        GameSession.Start();
        GameSession.EnterCity();
        GameSession.Login.GameMasters.Add(CGameWorld.GetApp().UserName);
        CGameWorld.GetApp().GMPower = 1;
        // The level is saved so the finally block can put it back.
        int level = CGameWorld.MainRole().GetLevel();
        GameMaster("/level 30");
        // Only the low three digits of the stored courage value are the stage: 12005 gives 5.
        int stage = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_CourageInfo) % 1000;
        try
        {
            string panel = "UIRoot/CommonUI/activitypanel/content/couragepanel/";
            // With stage 0 the first courageitem is clicked; with stage 5 the click goes to
            // "courageitem#6", the next one.
            GameSession.Do("click UIRoot/CommonUI/cityui/menu/huodong", "click UIRoot/CommonUI/activitypanel/tabs/courage",
                "click UIRoot/CommonUI/activitypanel/pages/courage/couragesea", "click " + panel + "items/courageitem" + (stage > 0 ? "#" + (stage + 1) : ""),
                "click " + panel + "guan/go", "click " + panel + "select/list/courageservant", "click " + panel + "select/go");
            Assert.True(GameSession.WaitFor("fightui/auto"), Player.Program.Screen());
            // The win turns auto-fight off again.
            GameSession.Do("frames 10", "click UIRoot/CommonUI/fightui/auto");
            // The third card's label shows that the cards are dealt; the extra argument widens the
            // wait.
            Assert.True(GameSession.WaitFor("combatsettlement/cards/c3/label: ", 60), Player.Program.Screen());
            // Winning raises the low three digits by one.
            Assert.Equal(stage + 1, CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_CourageInfo) % 1000);

            GameSession.Do("frames 10", "click UIRoot/CommonUI/combatsettlement/cards/c1");
            Assert.True(GameSession.WaitFor("You drew"), Player.Program.Screen());
            // After c1 was drawn, clicking c2 must give the already-taken message.
            GameSession.Do("click UIRoot/CommonUI/combatsettlement/cards/c2");
            Assert.True(GameSession.WaitFor("The card is taken already."), Player.Program.Screen());
            GameSession.Do("click UIRoot/CommonUI/combatsettlement/return");
            Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
        }
        finally
        {
            // Runs even after a failed assert, so later tests see the level unchanged.
            GameMaster("/level " + level);
        }
    }
}
