using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A role model of the model table: its prefab path and name, icon, and the states, hits and
/// timer events of its animator.
/// </summary>
public class IcRoleModel
{
    public int id;
    public string icon;
    public string modelName;
    public string path;

    private IcAnimatorModelInfo m_animatorModelInfo = null;
    private Dictionary<eAnimatorState, List<IcAnimatorTimerEvent>> m_timerEvents = new Dictionary<eAnimatorState, List<IcAnimatorTimerEvent>>();

    public void SetAnimatorModelInfo(IcAnimatorModelInfo info)
    {
        m_animatorModelInfo = info;
    }

    public IcAnimatorStateInfo GetAnimatorStateInfo(eAnimatorState eState)
    {
        return m_animatorModelInfo != null ? m_animatorModelInfo.GetAnimatorStateInfo(eState) : null;
    }

    /// <summary>
    /// The states of the model's animator; null when it has no animator info.
    /// </summary>
    public List<eAnimatorState> GetStates()
    {
        if (m_animatorModelInfo == null || m_animatorModelInfo.states == null)
        {
            return null;
        }
        List<eAnimatorState> states = new List<eAnimatorState>();
        foreach (IcAnimatorStateInfo info in m_animatorModelInfo.states)
        {
            if (info != null && info.eState != eAnimatorState.none && !states.Contains(info.eState))
            {
                states.Add(info.eState);
            }
        }
        return states;
    }

    /// <summary>
    /// True for the last normal attack of the model's combo (the highest atk state it has).
    /// </summary>
    public bool IsLastAtk(eAnimatorState eState)
    {
        if (!IcAnimatorState.IsAtkState(eState))
        {
            return false;
        }
        eAnimatorState[] atks = { eAnimatorState.atk3, eAnimatorState.atk2, eAnimatorState.atk1, eAnimatorState.atk0 };
        foreach (eAnimatorState atk in atks)
        {
            if (GetAnimatorStateInfo(atk) != null)
            {
                return atk == eState;
            }
        }
        return false;
    }

    public void AddAnimatorTimerEvent(IcAnimatorTimerEvent timerEvent)
    {
        List<IcAnimatorTimerEvent> list;
        if (!m_timerEvents.TryGetValue(timerEvent.state, out list))
        {
            list = new List<IcAnimatorTimerEvent>();
            m_timerEvents.Add(timerEvent.state, list);
        }
        list.Add(timerEvent);
    }

    public List<IcAnimatorTimerEvent> GetAnimatorTimerEventList(eAnimatorState eState)
    {
        List<IcAnimatorTimerEvent> list;
        return m_timerEvents.TryGetValue(eState, out list) ? list : null;
    }

    /// <summary>
    /// Run states need a run speed to scale their animation; 5 is used when none is set.
    /// </summary>
    public void CheckRunSpeed()
    {
        eAnimatorState[] runStates = { eAnimatorState.arun, eAnimatorState.run };
        foreach (eAnimatorState state in runStates)
        {
            IcAnimatorStateInfo info = GetAnimatorStateInfo(state);
            if (info != null && info.runSpeed < 0.1f)
            {
                info.runSpeed = 5.0f;
            }
        }
    }

    /// <summary>
    /// Orders each state's events by time. An event of a state the model does not have fails.
    /// </summary>
    public bool SortAndCheckEvent()
    {
        foreach (KeyValuePair<eAnimatorState, List<IcAnimatorTimerEvent>> pair in m_timerEvents)
        {
            if (GetAnimatorStateInfo(pair.Key) == null)
            {
                IcLog.LogWarning(string.Format("model {0}: timer event of state {1} not found.", modelName, pair.Key));
                return false;
            }
            pair.Value.Sort((a, b) => a.normalizedTime.CompareTo(b.normalizedTime));
        }
        return true;
    }

    /// <summary>
    /// Hit counts and first hit times come from the "hit" timer events where a state has them;
    /// the attack and skill states each state can go to are listed for combos.
    /// </summary>
    public void InitTimeSpan()
    {
        if (m_animatorModelInfo == null || m_animatorModelInfo.states == null)
        {
            return;
        }
        foreach (IcAnimatorStateInfo info in m_animatorModelInfo.states)
        {
            if (info == null)
            {
                continue;
            }
            List<IcAnimatorTimerEvent> events = GetAnimatorTimerEventList(info.eState);
            if (events != null)
            {
                int hits = 0;
                foreach (IcAnimatorTimerEvent timerEvent in events)
                {
                    if (string.Compare(timerEvent.eventType, "hit", true) == 0)
                    {
                        if (hits == 0)
                        {
                            info.hitTime = timerEvent.normalizedTime;
                        }
                        ++hits;
                    }
                }
                if (hits > 0)
                {
                    info.hitCount = hits;
                }
            }
            info.transitionsToAtkSkl.Clear();
            if (info.transitions != null)
            {
                foreach (IcAnimatorStateInfo to in m_animatorModelInfo.states)
                {
                    if (to != null && (IcAnimatorState.IsAtkState(to.eState) || IcAnimatorState.IsSklState(to.eState))
                        && info.TryTransitionTo(to.eState))
                    {
                        info.transitionsToAtkSkl.Add(to.eState);
                    }
                }
            }
        }
    }
}
