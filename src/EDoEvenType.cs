/// <summary>
/// Day-event counters of the NPC tasks read through IcPlayer.GetDoEven: digit 1 counts the NPC
/// draws (an exclamation mark over the NPC), digit 3 the classic dungeon task's scene (its end
/// opens the dungeon's awards). Both stand in the third counter (EPlayerDayEx_8DayOpen), apart
/// from the challenge counts of EPlayerDayEx_Challenge.
/// </summary>
public enum EDoEvenType
{
    EET_NpcChouKa = (int)EPlayerDayEx.EPlayerDayEx_8DayOpen,
    EET_Scene = (int)EPlayerDayEx.EPlayerDayEx_8DayOpen,
}
