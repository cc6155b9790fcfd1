/// <summary>Attack elements 1 to ARMS_MAX (fire, ice, poison, thunder).</summary>
public enum eArms
{
    ARMS_MAX = 4,
}
