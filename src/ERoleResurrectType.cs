/// <summary>How a role comes back to life; passed to OnResurrect as an int, so a constant.</summary>
public static class ERoleResurrectType
{
    public const int RRT_Immediately = 0;
}
