/*
 * Checks two role rules on roles made directly through the role manager. The surround filter's
 * mask hides only the kind it names: the NPC under FilterNpc and the monster under FilterMonster.
 * Sensory memory threat does not drop below zero, and only a positive score gives a max-threat
 * enemy.
 */
using Xunit;

[Collection("2 jobs")]
public class RoleRuleTests
{
    public RoleRuleTests()
    {
        GameSession.Start();
    }

    [Fact]
    public void SurroundFilter_HidesOnlyTheFilteredKind()
    {
        IcRole npc = CGameWorld.GetRoleManager().CreateRole(4001, 0, false, false);
        IcRole wolf = CGameWorld.GetRoleManager().CreateRole(3001, 0, false, false);
        IcSurroundProcessor filter = IcSurroundProcessor.instance;

        // Each mask change is followed by FilterRole on both roles, so visibility is recomputed
        // under the new mask.
        filter.filterMask = IcSurroundProcessor.FilterNpc;
        filter.FilterRole(npc);
        filter.FilterRole(wolf);
        Assert.False(filter.IsRoleVisible(npc));
        Assert.True(filter.IsRoleVisible(wolf));

        filter.filterMask = IcSurroundProcessor.FilterMonster;
        filter.FilterRole(npc);
        filter.FilterRole(wolf);
        Assert.True(filter.IsRoleVisible(npc));
        Assert.False(filter.IsRoleVisible(wolf));
    }

    [Fact]
    public void Threat_IsClampedAtZero_AndOnlyAPositiveScoreWins()
    {
        IcRole wolf = CGameWorld.GetRoleManager().CreateRole(3001, 0, false, false);
        CGameWorld.GetMap().AddRole(wolf);
        // The wolf is added to the map and frames are run, up to 30, until it exists.
        for (int i = 0; i < 30 && !wolf.IsExist(); i++)
        {
            Player.Program.RunFrames(1);
        }
        IcRole_SensoryMemory memory = new IcRole_SensoryMemory(CGameWorld.MainRole(), 5f);

        memory.AddThreatValue(wolf.m_iId, 5);
        // 5 − 20 clamps to 0, so there is no enemy. Without the clamp, the total would be −15.
        memory.AddThreatValue(wolf.m_iId, -20);
        Assert.Null(memory.GetMaxThreatEnemy());

        // From 0 the score reaches 10 and the wolf wins. Unclamped, 5 − 20 + 10 would be −5, and
        // still no enemy.
        memory.AddThreatValue(wolf.m_iId, 10);
        Assert.Same(wolf, memory.GetMaxThreatEnemy());
    }
}
