/*
 * Assigns attribute-info kinds explicit codes, with gaps: 3 is unused, and so are 21 and 22.
 */
using UnityEngine;

public enum EAttrInfo
{
	EAI_Normal = 0 ,
	EAI_Block = 1 , // 格挡 使用时 加上48
	EAI_Pet = 2 ,
	EAI_SkillCoolDown = 4 ,
	EAI_All_Fastness = 5 ,
	EAI_AddSkillVilue = 6 ,
	EAI_All_Base = 7 ,
	EAI_Tow_Ext = 8 ,
	EAI_Fight_Buf = 9 ,
	EAI_FightSkill = 10 ,
	EAI_PetSkill = 11 ,
	EAI_All_Skill_Rate = 12 ,
	EAI_TIXI_ATTACK = 13 ,
	EAI_TIXI_DEFENSE = 14 ,
	EAI_SkillJiFa = 15 , // 等飘字
	EAI_SkillMyHpJiFaUp = 16 ,
	EAI_SkillTarHpJiFaUp = 17 ,
	EAI_SkillMyHpJiFaDown = 18 ,
	EAI_SkillTarHpJiFaDown = 19 ,
	
	/// <summary>
	/// Each following My_Rate_N equals this base plus N; for example, My_Rate_7 is 20 + 7 = 27.
	/// </summary>
	EAI_My_Rate_Base = 20 ,
	EAI_My_Rate_3 = 23 , // 等头顶文字
	EAI_My_Rate_4 = 24 , // 等受击震动 （屏？）
	EAI_My_Rate_5 = 25 , // 等格挡Buff   
	EAI_My_Rate_6 = 26 , // 等垂死Buff
	EAI_My_Rate_7 = 27 , // 倍率
}
