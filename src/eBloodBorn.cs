/// <summary>
/// Blood spawn modes 0 to 3; NORMAL is 0, so it is the default.
/// </summary>
public enum eBloodBorn
{
    BLOOD_BORN_NORMAL = 0,
    BLOOD_BORN_DOWN = 1,
    BLOOD_BORN_SIDE = 2,
    BLOOD_BORN_CLIMB = 3,
}
