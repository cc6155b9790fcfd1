/// <summary>
/// Award kinds run from 0 to 16 in sequence, and eAward_Max is 17.
/// </summary>
public enum EAwardType
{
    eAward_None         = 0 ,
    eAward_Money        = 1 ,
    eAward_Exp          = 2 ,
    eAward_Hero         = 3 ,
    eAward_YuanBao      = 4 ,
    eAward_TiLi         = 5 ,
    eAward_Feng_Stone   = 6 ,
    eAward_ShengWang    = 7 ,
    eAward_Star         = 8,
    eAward_RongYu       = 9 ,
    eAward_ZhanXun      = 10,
    eAward_NaiLi        = 11, 
    eAward_SkillPoint   = 12,
    eAward_Bag          = 13,
    eAward_GongXian     = 14,	// 功勋
	eAward_Mail         = 15 ,
	eAward_Courage      = 16,
    eAward_Max          = 17,
    /// <summary>
    /// At 18 it lies past eAward_Max, so that sentinel does not bound every member.
    /// </summary>
    EAT_Item = 18,
}
