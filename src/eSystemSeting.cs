/// <summary>Bits of the saved system settings.</summary>
public enum eSystemSeting
{
    eSS_BgAudio = 1,
    ESystemSeting_ShowStarEvent = 2,
}
