/// <summary>
/// Opening one gem slot: levels needed (role and VIP), cost and the gem kind it takes.
/// </summary>
public class GemSlotInfo
{
    public int slotIndex;
    public int needLevel;
    public int cost;
    public int canEquipType;
    public int needLvlLevel;
}
