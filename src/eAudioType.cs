/// <summary>
/// Three audio channels, numbered 0 to 2 in declared order.
/// </summary>
public enum eAudioType
{
    Music,
    SoundEffect,
    SoundUI,
}
