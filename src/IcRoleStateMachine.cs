using System.Collections.Generic;

/// <summary>
/// The finite state machine of a role: one IcRoleState per animator state, a current and a
/// previous state, and a global state that runs every frame beside the current one.
/// </summary>
public class IcRoleStateMachine
{
    private IcRole m_owner;
    private Dictionary<eAnimatorState, IcRoleState> m_states = new Dictionary<eAnimatorState, IcRoleState>();
    private IcRoleState m_currentState = null;
    private IcRoleState m_previousState = null;
    private IcRoleState m_globalState = null;

    public IcRoleStateMachine(IcRole owner)
    {
        m_owner = owner;
    }

    public void AddState(eAnimatorState eState, IcRoleState state)
    {
        m_states[eState] = state;
    }

    public bool HasState(eAnimatorState eState)
    {
        return m_states.ContainsKey(eState);
    }

    private IcRoleState GetState(eAnimatorState eState)
    {
        IcRoleState state;
        return m_states.TryGetValue(eState, out state) ? state : null;
    }

    public void SetGlobalState(IcRoleState state)
    {
        m_globalState = state;
    }

    /// <summary>
    /// Sets the current state without entering it.
    /// </summary>
    public void SetCurrentState(eAnimatorState eState)
    {
        m_currentState = GetState(eState);
    }

    public void SetPreviousState(eAnimatorState eState)
    {
        m_previousState = GetState(eState);
    }

    public IcRoleState CurrentState()
    {
        return m_currentState;
    }

    public IcRoleState PreviousState()
    {
        return m_previousState;
    }

    public bool IsInState(eAnimatorState eState)
    {
        return m_currentState != null && m_currentState.GetState() == eState;
    }

    /// <summary>
    /// Whether the machine may go from the current state to eState: the state must exist, and
    /// where the animator lists the current state's transitions, eState must be among them.
    /// </summary>
    public bool TryChangeState(eAnimatorState eState)
    {
        if (!HasState(eState))
        {
            return false;
        }
        if (m_currentState == null || m_owner == null)
        {
            return true;
        }
        IcAnimatorStateInfo info = m_owner.GetAnimatorStateInfo(m_currentState.GetState());
        if (info == null || info.transitions == null || info.transitions.Length == 0)
        {
            return true;
        }
        return info.TryTransitionTo(eState);
    }

    /// <summary>
    /// Leaves the current state and enters eState with param. Unless forced, the transition must
    /// exist.
    /// </summary>
    public bool ChangeState(eAnimatorState eState, IcStateParam param, bool bForce = false)
    {
        IcRoleState newState = GetState(eState);
        if (newState == null)
        {
            return false;
        }
        if (!bForce && !TryChangeState(eState))
        {
            return false;
        }
        m_previousState = m_currentState;
        if (m_currentState != null)
        {
            m_currentState.Exit();
        }
        m_currentState = newState;
        m_currentState.SetParam(param);
        m_currentState.Enter();
        return true;
    }

    public void Update()
    {
        if (m_globalState != null)
        {
            m_globalState.Execute();
        }
        if (m_currentState != null)
        {
            m_currentState.Execute();
        }
    }

    /// <summary>
    /// The current state handles the message first, then the global state.
    /// </summary>
    public bool HandleMessage(IcTelegram msg)
    {
        if (m_currentState != null && m_currentState.OnMessage(msg))
        {
            return true;
        }
        if (m_globalState != null && m_globalState.OnMessage(msg))
        {
            return true;
        }
        return false;
    }
}
