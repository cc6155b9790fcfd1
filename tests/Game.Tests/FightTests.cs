using Xunit;

/// <summary>The fight of a stage by hand: a skill tapped and its cooldown, a fight lost and revived.</summary>
[Collection("2 jobs fight")]
public class FightTests
{
    public FightTests()
    {
        GameSession.Start();
        GameSession.EnterCity();
    }

    public static void EnterStage(bool hard)
    {
        GameSession.Do("click UIRoot/CommonUI/cityui/worldmap", "frames 10");
        // The hard page opens once the normal stage is cleared (JobTests' dungeon, run before).
        GameSession.Do(hard ? "click UIRoot/CommonUI/worldmapui/land/hard" : "click UIRoot/CommonUI/worldmapui/land/easy",
            "click UIRoot/CommonUI/worldmapui/land/level0", "click UIRoot/CommonUI/worldmapui/info/fight");
        // A timed map (the hard stage) shows no skills.
        Assert.True(GameSession.WaitFor(hard ? "fightui/auto" : "fightui/skills/s0/name: Whirlwind"), Player.Program.Screen());
    }

    [Fact]
    public void Skill_TappedByHand_CoolsDown_AndIsRefusedUntilItHas()
    {
        EnterStage(false);
        // With auto-fight the hero finds a foe to turn to (a tap with none, or inside an attack, does nothing).
        GameSession.Do("click UIRoot/CommonUI/fightui/auto");
        try
        {
            bool used = false;
            for (int i = 0; i < 30 && !used; i++)
            {
                GameSession.Do("click UIRoot/CommonUI/fightui/skills/s0");
                used = GameSession.WaitFor("skills/s0/cd: ", 1);
            }
            Assert.True(used, Player.Program.Screen());
            GameSession.Do("frames 10");
            CBaseSkill skill = CGameWorld.FightRole().FindSkill(102);
            float spent, total;
            skill.GetCoolDownState(out spent, out total);

            GameSession.Do("click UIRoot/CommonUI/fightui/skills/s0");
            float later;
            Assert.True(skill.GetCoolDownState(out later, out total));
            Assert.True(later > spent, "a tap in the cooldown started it again");
        }
        finally
        {
            GameSession.Do("click UIRoot/CommonUI/fightui/auto", "click UIRoot/CommonUI/fightui/leave", "click UIRoot/CommonUI/fightui/pause/return", "click UIRoot/CommonUI/messagebox/ok");
        }
        Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
    }

    [Fact]
    public void Fight_LostToTheWolfKing_OpensTheResurrection_WhichRevivesTheHeroes()
    {
        EnterStage(true);
        // Auto-fight is refused on this timed map, and a refused start is not kept for the next stage.
        GameSession.Do("click UIRoot/CommonUI/fightui/auto");
        Assert.False(IcSystemConfig.autoFight);
        Assert.True(GameSession.WaitFor("resurrectpanel/revive", 60), Player.Program.Screen());
        Assert.DoesNotContain("fightui/", Player.Program.Screen());

        GameSession.Do("frames 5", "click UIRoot/CommonUI/resurrectpanel/revive");
        Assert.True(GameSession.WaitFor("fightui/heroes"), Player.Program.Screen());
        Assert.True(CGameWorld.FightRole().IsAlive());
        GameSession.Do("click UIRoot/CommonUI/fightui/leave", "click UIRoot/CommonUI/fightui/pause/return", "click UIRoot/CommonUI/messagebox/ok");
        Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
    }
}
