using System;
using System.Collections.Generic;

/// <summary>
/// One state of a model's animator controller: clip length, hits, moving time and the states it
/// can go to. Read from the animator info json; run speed, motion distance and the default
/// transition come from the tables.
/// </summary>
public class IcAnimatorStateInfo
{
    public string name;
    /// <summary>
    /// Seconds.
    /// </summary>
    public float length = 1f;
    /// <summary>
    /// Share of the length (0..1) at which the first hit lands.
    /// </summary>
    public float hitTime;
    /// <summary>
    /// Share of the length (0..1) during which the role moves.
    /// </summary>
    public float moveTime = 1f;
    public int hitCount = 1;
    public string[] transitions;
    /// <summary>
    /// Share of the length (0..1) at which each transition leaves, in the order of transitions.
    /// </summary>
    public double[] exitTimes;

    public float runSpeed;
    public float motionDistance;

    public eAnimatorState eStateTo = eAnimatorState.await;
    public List<eAnimatorState> transitionsToAtkSkl = new List<eAnimatorState>();

    private eAnimatorState m_eState = eAnimatorState.none;
    private bool m_bStateParsed = false;

    public eAnimatorState eState
    {
        get
        {
            if (!m_bStateParsed)
            {
                m_bStateParsed = true;
                if (!string.IsNullOrEmpty(name) && Enum.IsDefined(typeof(eAnimatorState), name))
                {
                    m_eState = (eAnimatorState)Enum.Parse(typeof(eAnimatorState), name);
                }
            }
            return m_eState;
        }
    }

    private float Length(bool bOnRide, float rideLength)
    {
        return bOnRide && rideLength > 0f ? rideLength : length;
    }

    public float GetTimeSpan(bool bOnRide, float rideLength)
    {
        return Length(bOnRide, rideLength);
    }

    public float GetMoveTimeSpan(bool bOnRide, float rideLength)
    {
        return Length(bOnRide, rideLength) * moveTime;
    }

    public float GetOnHitTime(bool bOnRide, float rideLength)
    {
        return Length(bOnRide, rideLength) * hitTime;
    }

    /// <summary>
    /// Time until the transition to eStateTo leaves this state; 0 when there is none.
    /// </summary>
    public float GetTransitionTimeSpan(eAnimatorState toState, bool bOnRide, float rideLength)
    {
        int index = IndexOfTransition(toState);
        if (index < 0)
        {
            return 0f;
        }
        float exitTime = exitTimes != null && index < exitTimes.Length ? (float)exitTimes[index] : 1f;
        return Length(bOnRide, rideLength) * exitTime;
    }

    public bool TryTransitionTo(eAnimatorState toState)
    {
        return IndexOfTransition(toState) >= 0;
    }

    /// <summary>
    /// Makes toState the state this one goes to when it ends; it must be one of its transitions.
    /// </summary>
    public bool SetTransitionToDefault(eAnimatorState toState)
    {
        if (!TryTransitionTo(toState))
        {
            return false;
        }
        eStateTo = toState;
        return true;
    }

    private int IndexOfTransition(eAnimatorState toState)
    {
        if (transitions == null)
        {
            return -1;
        }
        string toName = toState.ToString();
        for (int i = 0; i < transitions.Length; ++i)
        {
            if (transitions[i] == toName)
            {
                return i;
            }
        }
        return -1;
    }
}
