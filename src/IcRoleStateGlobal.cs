/// <summary>
/// The state that runs every frame beside the current one; it plays no animation of its own.
/// </summary>
public class IcRoleStateGlobal : IcRoleState
{
    public IcRoleStateGlobal(IcRole owner)
        : base(owner, eAnimatorState.@global)
    {
    }

    public override void Enter()
    {
        m_fEnterTime = UnityEngine.Time.time;
    }

    /// <summary>
    /// The hits taken since the last frame are shown (and, where the client runs the fight, dealt).
    /// </summary>
    public override void Execute()
    {
        m_owner.ShowDamage();
    }
}
