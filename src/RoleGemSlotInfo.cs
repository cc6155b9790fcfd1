/// <summary>
/// One gem slot of one equipment part of a hero: locked, open or holding a gem.
/// </summary>
public class RoleGemSlotInfo
{
    /// <summary>
    /// Slot states as the equip-all-gems button names them.
    /// </summary>
    public static class GemSlotState
    {
        /// <summary>Open and empty: a gem may go in.</summary>
        public const global::GemSlotState pass = global::GemSlotState.GemSlotState_Open;
    }

    public int serventId;
    public EEquipPart parttype;
    public int slotIndex;
    public global::GemSlotState state = global::GemSlotState.GemSlotState_unOpen;
    public int gemID;

    public RoleGemSlotInfo(int iServentId, EEquipPart ePart, int iSlotIndex)
    {
        serventId = iServentId;
        parttype = ePart;
        slotIndex = iSlotIndex;
    }
}
