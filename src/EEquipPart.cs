using UnityEngine;


public enum EEquipPart
{
	/// <summary>
	/// -1 means no slot. EEP_Max is 9, the count of real slots.
	/// </summary>
	EEP_NULL = -1,
	EEP_Weapon = 0,
	EEP_Armor = 1,
	EEP_Necklace = 2,
	EEP_Ring = 3,
	EEP_Amulets = 4,		// 护身符
	EEP_HuiJi = 5,			// 徽记
	EEP_Wing = 6,			// boos装备 - 翅膀
	EEP_SZ_Armor = 7,           // 时装
	EEP_Ride = 8,           // 坐骑
	EEP_Max = 9,
}
