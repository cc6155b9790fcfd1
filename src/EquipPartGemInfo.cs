using System.Collections.Generic;

/// <summary>
/// The four gem slots of one equipment part of a hero, by slot index.
/// </summary>
public class EquipPartGemInfo
{
    public const int SLOT_NUM = 4;

    public Dictionary<int, RoleGemSlotInfo> equipInfo = new Dictionary<int, RoleGemSlotInfo>();

    public EquipPartGemInfo(int iServentId, EEquipPart ePart)
    {
        for (int i = 0; i < SLOT_NUM; ++i)
        {
            equipInfo.Add(i, new RoleGemSlotInfo(iServentId, ePart, i));
        }
    }
}
