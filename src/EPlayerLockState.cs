/// <summary>Joystick lock of the player.</summary>
public enum EPlayerLockState
{
    EPL_UnLock = 0,
    EPL_LockStand = 1,
    EPL_LockMove = 2,
}
