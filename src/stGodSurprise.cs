/// <summary>
/// One step of the gift event: gifts to give and gifts received.
/// </summary>
public class stGodSurprise
{
    public int giveCount;
    public int getCount;
}
