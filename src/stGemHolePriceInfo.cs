using System.Collections.Generic;

/// <summary>
/// The four gem slots of one equipment part.
/// </summary>
public class stGemHolePriceInfo
{
    public EEquipPart equipType;
    public Dictionary<int, GemSlotInfo> allGemInfo = new Dictionary<int, GemSlotInfo>();
}
