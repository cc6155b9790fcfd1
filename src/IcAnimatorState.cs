using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers on animator states: state kinds, and the state of an animator state name hash.
/// </summary>
public static class IcAnimatorState
{
    private static Dictionary<int, eAnimatorState> s_hashToState = null;

    /// <summary>
    /// The state whose name has this hash (Animator.StringToHash), as an int; none when unknown.
    /// </summary>
    public static int GetState(int stateHash)
    {
        if (s_hashToState == null)
        {
            s_hashToState = new Dictionary<int, eAnimatorState>();
            foreach (eAnimatorState state in Enum.GetValues(typeof(eAnimatorState)))
            {
                s_hashToState[Animator.StringToHash(state.ToString())] = state;
            }
        }
        eAnimatorState found;
        if (s_hashToState.TryGetValue(stateHash, out found))
        {
            return (int)found;
        }
        return (int)eAnimatorState.none;
    }

    public static bool IsAtkState(eAnimatorState eState)
    {
        return eState == eAnimatorState.atk0 || eState == eAnimatorState.atk1
            || eState == eAnimatorState.atk2 || eState == eAnimatorState.atk3;
    }

    public static bool IsSklState(eAnimatorState eState)
    {
        return eState == eAnimatorState.skl0 || eState == eAnimatorState.skl1
            || eState == eAnimatorState.skl2 || eState == eAnimatorState.skl3
            || eState == eAnimatorState.skl4 || eState == eAnimatorState.skl5
            || eState == eAnimatorState.skl6;
    }

    /// <summary>
    /// The last state of a hit reaction, after which the role gets back on its feet.
    /// </summary>
    public static bool IsHitEndState(eAnimatorState eState)
    {
        return eState == eAnimatorState.beaten || eState == eAnimatorState.up
            || eState == eAnimatorState.fall_e || eState == eAnimatorState.parry;
    }
}
