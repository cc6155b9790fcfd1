using UnityEngine;
using Xunit;

/// <summary>The fight of a stage by hand: a skill tapped in an attack and its cooldown, a fight lost and revived, a swing on the role aimed at, the Attack button's run and swing.</summary>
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
    public void Skill_TappedInAnAttack_CoolsDown_AndIsRefusedUntilItHas()
    {
        EnterStage(false);
        try
        {
            // The foes come to the hero, he attacks them, and the skill is tapped inside the attack.
            IcRole squire = CGameWorld.FightRole();
            CBaseSkill skill = squire.FindSkill(102);
            for (int i = 0; i < 300 && !(squire.IsInState(eAnimatorState.atk0) && skill.IsTargetInAttackRange(squire.GetAttackTarget())); i++)
            {
                GameSession.Do(skill.IsTargetInAttackRange(squire.GetAttackTarget()) ? "click UIRoot/CommonUI/fightui/attack" : "frames 1");
            }
            Assert.True(squire.IsInState(eAnimatorState.atk0), "the hero never attacked a foe near him");
            GameSession.Do("click UIRoot/CommonUI/fightui/skills/s0");
            Assert.True(GameSession.WaitFor("skills/s0/cd: ", 2), Player.Program.Screen());
            GameSession.Do("frames 10");
            float spent, total;
            skill.GetCoolDownState(out spent, out total);

            GameSession.Do("click UIRoot/CommonUI/fightui/skills/s0");
            float later;
            Assert.True(skill.GetCoolDownState(out later, out total));
            Assert.True(later > spent, "a tap in the cooldown started it again");
        }
        finally
        {
            GameSession.Do("click UIRoot/CommonUI/fightui/leave", "click UIRoot/CommonUI/fightui/pause/return", "click UIRoot/CommonUI/messagebox/ok");
        }
        Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
    }

    [Fact]
    public void Slash_HitsTheGreyWolfTheSquireAimsAt_NotTheWolfKingNearerInItsCone()
    {
        EnterStage(true);
        IcRole squire = CGameWorld.FightRole();
        IcRole king = CGameWorld.GetRoleManager().GetSceneRole(true).Find(r => r.GetName() == "Wolf King");
        IcRole wolf = CGameWorld.GetRoleManager().GetSceneRole(true).Find(r => r.GetName() == "Grey Wolf");
        king.SetPosition(squire.GetPosition() + squire.GetForward() * 0.5f);
        wolf.SetPosition(squire.GetPosition() + squire.GetForward() * 1.5f);
        CBaseSkill slash = squire.FindSkill(101).CreateCopy();
        slash.mCasterId = squire.GetId();
        slash.CacheTarget(wolf);
        Assert.Same(wolf, slash.CalcTarget());
        GameSession.Do("click UIRoot/CommonUI/fightui/leave", "click UIRoot/CommonUI/fightui/pause/return", "click UIRoot/CommonUI/messagebox/ok");
        Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
    }

    [Fact]
    public void Attack_ByHand_RunsToAGreyWolfOutOfReach_AndLowersItsHp()
    {
        EnterStage(true);
        IcRole squire = CGameWorld.FightRole();
        IcRole wolf = CGameWorld.GetRoleManager().GetSceneRole(true).Find(r => r.GetName() == "Grey Wolf");
        int hp = wolf.GetAttr((int)IPD.HP);
        // Auto-fight is off on this timed map: the Squire swings only when Attack is pressed, here once, with the wolf
        // in his sight a few steps away, beyond Slash's reach (every foe first sent far behind him).
        foreach (IcRole foe in CGameWorld.GetRoleManager().GetSceneRole(true).FindAll(r => r != squire))
        {
            foe.SetPosition(squire.GetPosition() - squire.GetForward() * 20f);
        }
        // The run into reach is aimed again each frame, and goes on to the point (it stepped back to its grid cell).
        Vector3 point = squire.GetPosition() + squire.GetForward() * 3f;
        for (int i = 0; i < 30; i++)
        {
            squire.RunTo(point, false, false);
            GameSession.Do("frames 1");
        }
        Assert.True((squire.GetPosition() - point).magnitude < 0.5f, "the Squire ran no nearer than " + (squire.GetPosition() - point).magnitude);
        for (int i = 0; i < 8; i++)
        {
            // Held there long enough for him to see it (his sight is looked at once a second).
            wolf.SetPosition(squire.GetPosition() + squire.GetForward() * 3f);
            GameSession.Do("frames 5");
        }
        wolf.SetPosition(squire.GetPosition() + squire.GetForward() * 3f);
        Assert.False(squire.FindSkill(101).IsTargetInAttackRange(wolf));
        GameSession.Do("click UIRoot/CommonUI/fightui/attack");
        for (int i = 0; i < 10 && wolf.GetAttr((int)IPD.HP) == hp; i++)
        {
            GameSession.Do("frames 15");
        }
        bool ai = squire.IsControlledByAI();
        GameSession.Do("click UIRoot/CommonUI/fightui/leave", "click UIRoot/CommonUI/fightui/pause/return", "click UIRoot/CommonUI/messagebox/ok");
        Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
        Assert.False(ai);
        Assert.True(wolf.GetAttr((int)IPD.HP) < hp, "the Attack button hurt no Grey Wolf out of reach");
    }

    [Fact]
    public void Fight_LostToTheWolfKing_OpensTheResurrection_WhichRevivesTheHeroes()
    {
        // The Wolf King fells a level-1 Squire; the jobs before leave the role at a level whose Squire outlasts the stage's time.
        GameSession.Login.GameMasters.Add(CGameWorld.GetApp().UserName);
        CGameWorld.GetApp().GMPower = 1;
        int level = CGameWorld.MainRole().GetLevel();
        EquipTests.GameMaster("/level 1", "level 1");
        try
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
        finally
        {
            EquipTests.GameMaster("/level " + level, "level " + level);
        }
    }
}
