/*
 * Sets up a second account whose role has the main role's DataId as its PromoterId. The main role
 * is raised to level 35 with game-master commands. The test opens the promoter tab of the settings
 * window and takes the award row. It then checks that the take button is gone, that "promoteA:1"
 * is recorded on the server's role data, and that reopening the page still shows the row taken.
 * The finally block puts the role back at its starting level.
 */
using Xunit;

/// <summary>The promoter page of the settings window: the award of a promoter a player bound to.</summary>
[Collection("2 jobs promoter")]
public class PromoterTests
{
    [Fact]
    public void PlayerBound_PromoterTakesTheAwardRow()
    {
        GameSession.Start();
        GameSession.EnterCity();
        // Adding the user to GameMasters and setting GMPower come before the /level commands sent
        // through EquipTests.GameMaster.
        GameSession.Login.GameMasters.Add(CGameWorld.GetApp().UserName);
        CGameWorld.GetApp().GMPower = 1;
        int level = CGameWorld.MainRole().GetLevel();
        GameServer.AccountStore store = GameSession.Start().Store;
        GameServer.RoleData me = store.FindRoleByName(CGameWorld.MainRole().GetName());
        // The invited role takes the main role's TypeId and points its PromoterId at the main
        // role's DataId.
        store.CreateRole(store.CreateAccount("invited", "pw"), 0, "Invited", me.TypeId).PromoterId = me.DataId;
        EquipTests.GameMaster("/level 35", "level 35");
        try
        {
            string panel = "UIRoot/CommonUI/systempanel/lvltwo/promotionpanel/";
            GameSession.Do("click UIRoot/CommonUI/cityui/menu/rotate", "frames 20", "click UIRoot/CommonUI/cityui/menu/shezhi",
                "click UIRoot/CommonUI/systempanel/tabs/land", "click UIRoot/CommonUI/systempanel/panels/land/tuiguangyuan", "click " + panel + "tabs/promoter");
            Assert.True(GameSession.WaitFor("promoter/awards/promotionitem/take"), Player.Program.Screen());
            GameSession.Do("click " + panel + "promoter/awards/promotionitem/take", "frames 10");
            Assert.DoesNotContain("promotionitem/take", Player.Program.Screen());
            // me is the server-side record, so this checks the claim on the server store and not
            // only in the UI.
            Assert.Contains("promoteA:1", me.Claimed);
            // The page opened again shows the row taken.
            GameSession.Do("click " + panel + "close", "click UIRoot/CommonUI/systempanel/panels/land/tuiguangyuan", "click " + panel + "tabs/promoter");
            Assert.True(GameSession.WaitFor("promoter/awards/promotionitem/lvl"), Player.Program.Screen());
            Assert.DoesNotContain("promotionitem/take", Player.Program.Screen());
            GameSession.Do("click " + panel + "close", "click UIRoot/CommonUI/systempanel/close", "click UIRoot/CommonUI/cityui/menu/rotate", "frames 20");
        }
        finally
        {
            // Restores the level read before the test, even when an assert fails.
            EquipTests.GameMaster("/level " + level, "level " + level);
        }
    }
}
