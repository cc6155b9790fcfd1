/// <summary>Day counter blocks of the NPC tasks.</summary>
public enum EDoEvenType
{
    EET_NpcChouKa = (int)EPlayerDayEx.EPlayerDayEx_Challenge,
    EET_Scene = (int)EPlayerDayEx.EPlayerDayEx_8DayOpen,
}
