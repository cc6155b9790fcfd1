/// <summary>Model parts of a role; SHOW_MAX counts them (the see data sends seven).</summary>
public enum eActor
{
    SHOW_MAX = 7,
}
