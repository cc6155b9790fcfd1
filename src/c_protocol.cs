/// <summary>Written straight into a packet as a short, so it is a constant rather than an enum.</summary>
public static class c_protocol
{
    public const short MAINTYPE_MAP = 1233;
}
