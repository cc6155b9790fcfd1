/// <summary>Mount points of an equipment model.</summary>
public enum eMount
{
    EMO_RightHand = 1,
    EMO_LeftHand = 2,
    EMO_Vehicle = 3,
}
