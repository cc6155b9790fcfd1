/// <summary>Sub ids of ECmdType.CMD_SOCIALITY.</summary>
public enum ESociality
{
    SO_INVITEJOIN = 1,
}
