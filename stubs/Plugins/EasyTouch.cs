// Stand-in of EasyTouch (the touch and gesture plug-in for Unity).
// Written from the game's calls only: the swipe events with the Gesture they carry, and
// SetEnabled. There is no touch screen here: the player stand-in reports a swipe with
// EasyTouch.Swipe, which raises On_SwipeStart, On_Swipe and On_SwipeEnd while EasyTouch is enabled.
using UnityEngine;

/// <summary>Gesture events raised from the user's touches.</summary>
public class EasyTouch : MonoBehaviour
{
    public enum SwipeType
    {
        None,
        Left,
        Right,
        Up,
        Down,
        Other,
    }

    public delegate void SwipeStartHandler(Gesture gesture);
    public delegate void SwipeHandler(Gesture gesture);
    public delegate void SwipeEndHandler(Gesture gesture);

    public static event SwipeStartHandler On_SwipeStart;
    public static event SwipeHandler On_Swipe;
    public static event SwipeEndHandler On_SwipeEnd;

    static bool s_enabled = true;

    /// <summary>Turns the gesture events on or off.</summary>
    public static void SetEnabled(bool enable)
    {
        s_enabled = enable;
    }

    /// <summary>
    /// A whole swipe in one direction, as the user's finger does it: start, move, end. Nothing is
    /// raised while EasyTouch is disabled. Entry point for the player stand-in.
    /// </summary>
    public static void Swipe(SwipeType direction)
    {
        if (!s_enabled)
        {
            return;
        }
        Gesture gesture = new Gesture();
        gesture.swipe = direction;
        if (On_SwipeStart != null)
        {
            On_SwipeStart(gesture);
        }
        if (s_enabled && On_Swipe != null)
        {
            On_Swipe(gesture);
        }
        if (s_enabled && On_SwipeEnd != null)
        {
            On_SwipeEnd(gesture);
        }
    }
}

/// <summary>What an EasyTouch event reports about the touch.</summary>
public class Gesture
{
    /// <summary>The direction of a swipe.</summary>
    public EasyTouch.SwipeType swipe;
}
