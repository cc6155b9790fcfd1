/// <summary>What the joystick may do while a skill is cast.</summary>
public enum EJoystickState
{
    TURN = 1,
    ALL = 2,
}
