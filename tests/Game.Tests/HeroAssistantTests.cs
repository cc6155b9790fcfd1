/*
 * Raises the role to level 20 and confirms the assistants window with no hero placed, expecting a
 * refusal, then sees slot s1 report Lv.25. It then places a hero in s0 and expects the server role
 * to hold exactly that one assistant. The constructor lists the user among the login server's game
 * masters and sets GMPower, so the GameMaster commands are accepted.
 */
using System.Linq;
using Xunit;

/// <summary>The assistants window: the heroes are kept only when each slot open at the role's level holds one.</summary>
[Collection("2 jobs heroes assistants")]
public class HeroAssistantTests
{
    public HeroAssistantTests()
    {
        GameSession.Start();
        GameSession.EnterCity();
        GameSession.Login.GameMasters.Add(CGameWorld.GetApp().UserName);
        CGameWorld.GetApp().GMPower = 1;
    }

    [Fact]
    public void Assistants_AreKeptOnlyWithEachOpenSlotFilled()
    {
        EquipTests.GameMaster("/level 20", "level 20");
        GameServer.RoleData role = GameSession.Start().Store.FindRole(CGameWorld.MainRole().m_iDataId);
        GameSession.Do("click UIRoot/CommonUI/cityui/menu/beizhan", "click UIRoot/CommonUI/zhenpanel/assistant",
            "click UIRoot/CommonUI/assistantUpPanel/confirm", "frames 10");
        Assert.Contains("messagebox/text: Put a hero in each open slot first.", Player.Program.Screen());
        // No nonzero entry: the refused confirm stored nothing.
        Assert.Equal(0, role.Assistants.Count(p => p != 0));

        GameSession.Do("click UIRoot/CommonUI/messagebox/ok", "click UIRoot/CommonUI/assistantUpPanel/slots/s1");
        Assert.Contains("messagebox/text: Opens at Lv.25", Player.Program.Screen());
        GameSession.Do("click UIRoot/CommonUI/messagebox/ok", "click UIRoot/CommonUI/assistantUpPanel/slots/s0",
            "click UIRoot/CommonUI/assistantUpPanel/select/list/servantselectitem/select",
            "click UIRoot/CommonUI/assistantUpPanel/confirm", "frames 10");
        // Empty slots are zeros; the single nonzero entry must equal the client's first assistant
        // addition.
        Assert.Equal(new[] { CGameWorld.MainRole().m_assisTantAddition[0] }, role.Assistants.Where(p => p != 0));
        GameSession.Do("click UIRoot/CommonUI/assistantUpPanel/close", "click UIRoot/CommonUI/zhenpanel/close");
        Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
    }
}
