/// <summary>
/// Four kinds coded 0 to 3, and MAX_EAT_NUM equals their count of 4.
/// </summary>
public enum EAideType
{
	EAT_ViaExp = 0,
	EAT_ViaFight = 1,
	EAT_ViaGold = 2,
	EAT_ViaEquip = 3,
	MAX_EAT_NUM = 4,
}
