/// <summary>
/// Animator states of a role. none and global are the two pseudo states used as "no state" and
/// "any state".
/// </summary>
public enum eAnimatorState
{
    none,
    global,
    wait,
    await,
    run,
    arun,
    atk0,
    atk1,
    atk2,
    atk3,
    skl0,
    skl1,
    skl2,
    skl3,
    skl4,
    skl5,
    skl6,
    beaten,
    parry,
    fall_s,
    fall,
    fall_e,
    up,
    roll,
    die,
    appear,
    climb,
    climbEnd,
}
