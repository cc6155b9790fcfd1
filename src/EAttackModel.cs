/// <summary>
/// Assigns attack-mode names explicit, sparse integer codes in bands (0 to 9, 100 to 120, 188 to
/// 196, 200 to 206), so the values are not contiguous and cannot serve as array indices.
/// </summary>
public enum EAttackModel
{
	EAM_NULL = 0,
	EAM_ATTACK = 1,
	EAM_DEFENCE = 2,
	EAM_FOLLOW_HOST = 5,
	EAM_HUWEI = 6,
	EAM_ATTACK_NOMOVE = 7,	
	EAM_TUTEND = 8,
	EAM_TRAP = 9,	// 陷阱！目前在display层有判断用到。
	         
	EAM_NOATTACK = 100,
	EAM_JIAXUE = 101, // 可以加血
	EAM_WALK_PATH = 103,
	EAM_LIUYAN = 104,
	
	EAM_XUNLUO = 106, // 玩家发起自动寻路  不能攻击      and 发推送
	EAM_TASK = 107,  // 任务推送的自动寻路标记
	
	EAM_JUDIAN = 111,
	EAM_UNION_JUDIAN = 112,
	EAM_FLAG = 113,
	
	EAM_MARRY_CHE = 114,
	EAM_MARRY_CAIGUAN = 115,
	
	EAM_THROW_STONE = 120,
	
	EAM_XINYANG_JUDIAN = 188,
	
	EAM_MARRY_BAOXIANG = 190,
	
	EAM_UNION_DOOR=191,
	EAM_UNION_JIEDAIYUAN = 192,
	
	EAM_SHI_TOU = 193,
    EAM_TELEPORT_DOOR    = 194 ,
    EAM_GUILD_NEW_XIN           = 195 ,
	EAM_GUILD_QIZHI = 196,	// 公会战，旗帜
	
	EAM_COLLECT_CAOYAO = 200,
	EAM_COLLECT_WOOD = 201,
	EAM_COLLECT_ORE = 202,
	EAM_COLLECT_FISH = 203,
	
	EAM_MAX=204,
	/// <summary>
	/// These two come after EAM_MAX in value, so EAM_MAX is not an upper bound for every member.
	/// </summary>
	EAM_AttackEachOther = 205,
	onVehicle = 206,
}
