/// <summary>
/// Lying on the ground. A hit while lying may set mLoopFall, which starts the lying over.
/// </summary>
public class IcRoleStateFall : IcRoleState
{
    public IcRoleStateFall(IcRole owner)
        : base(owner, eAnimatorState.fall, true)
    {
    }

    public override void Execute()
    {
        if (m_param != null && m_param.mLoopFall)
        {
            m_param.mLoopFall = false;
            Enter();
            return;
        }
        base.Execute();
    }
}
