/*
 * Plays one normal stage from the city: taps skill s1 and expects buff 103 with attack up by 10,
 * then waits for the trap's buff 501. It then turns on auto-fight until the settlement screen,
 * tapping s2 every tenth frame until effect_9103 appears, and checks whether any other scene role
 * ranks the hero as its top threat. The finally block leaves by whichever path matches the screen,
 * so the shared session is back in the city.
 */
using UnityEngine;
using Xunit;

/// <summary>Border Hills I with its skills: a buff by hand, the spike trap, a thrown axe, threat.</summary>
[Collection("2 jobs fight skills")]
public class FightSkillTests
{
    public FightSkillTests()
    {
        GameSession.Start();
        GameSession.EnterCity();
    }

    [Fact]
    public void Stage_BuffByHand_TrapPoisons_AxeFlies_FoesTurnOnWhoHurtsThem()
    {
        FightTests.EnterStage(false);
        IcRole squire = CGameWorld.FightRole();
        // Lets the finally block turn auto-fight off again before leaving through the pause menu.
        bool auto = false;
        try
        {
            // Read before the tap, so the check below sees exactly the buff's +10.
            int attack = squire.GetValidAttr((int)IPD.ATTACK);
            GameSession.Do("click UIRoot/CommonUI/fightui/skills/s1");
            Assert.True(GameSession.WaitFor("skills/s1/cd: ", 2), Player.Program.Screen());
            GameSession.Do("frames 30");
            Assert.NotNull(squire.FindBufByTypeId(103));
            Assert.Equal(attack + 10, squire.GetValidAttr((int)IPD.ATTACK));

            // The hero stands on the spike trap at the stage's entrance: it poisons him.
            bool poisoned = false, flew = false, threat = false;
            for (int i = 0; i < 150 && !poisoned; i++)
            {
                GameSession.Do("frames 1");
                poisoned = squire.FindBufByTypeId(501) != null;
            }
            Assert.True(poisoned, "the trap never poisoned the hero");
            GameSession.Do("click UIRoot/CommonUI/fightui/auto");
            auto = true;
            for (int i = 0; i < 900 && !Player.Program.Screen().Contains("combatsettlement/title"); i++)
            {
                // The axe is thrown by hand (the AI may win with the others first).
                GameSession.Do(flew || i % 10 != 0 ? "frames 1" : "click UIRoot/CommonUI/fightui/skills/s2");
                flew |= GameObject.Find("effect_9103") != null;
                foreach (IcRole role in CGameWorld.GetRoleManager().GetSceneRole(true))
                {
                    // Sticky: a single frame in which another role's sensory memory names the hero
                    // as its top threat is enough.
                    threat |= role != squire && role.GetSensoryMem() != null && role.GetSensoryMem().GetMaxThreatEnemy() == squire;
                }
            }
            Assert.Contains("combatsettlement/title: Victory", Player.Program.Screen());
            Assert.True(flew, "no axe flew");
            Assert.True(threat, "no foe turned on the hero that hurt it");
        }
        finally
        {
            if (Player.Program.Screen().Contains("combatsettlement/title"))
            {
                GameSession.Do("frames 30", "click UIRoot/CommonUI/combatsettlement/return");
            }
            else
            {
                GameSession.Do(auto ? "click UIRoot/CommonUI/fightui/auto" : "frames 1", "click UIRoot/CommonUI/fightui/leave", "click UIRoot/CommonUI/fightui/pause/return", "click UIRoot/CommonUI/messagebox/ok");
            }
        }
        Assert.True(GameSession.WaitFor("cityui/name"), Player.Program.Screen());
    }
}
