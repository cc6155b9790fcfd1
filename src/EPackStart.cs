/// <summary>Written straight into a packet as a short, so it is a constant rather than an enum.</summary>
public static class EPackStart
{
    public const short MapCreatureC2S = 1227;
}
