/// <summary>Audio channel of a role. MaxAudio counts the channels.</summary>
public enum eRoleAudio
{
    Talk,
    Beaten,
    MaxAudio,
}
