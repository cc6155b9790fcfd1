using UnityEngine;

/// <summary>
/// These values are explicit and are likely used as indexes. Add new ones at the end rather than
/// renumbering.
/// </summary>
public enum EActivityUIType
{
	EGuildFight			= 0,	// 公会战
	EChallenge			= 1,	// 挑战
	EServerFight		= 2,	// 混世争霸
	EWorldFight			= 3,	// 宝座之战
	EGuildMecenary		= 4,	// 公会雇佣兵
	EQiRiActivity		= 5,	// 七日活动
	EQiRiActivityLiBao	= 6,	// 七日活动 - 礼包
	EQiRiActivityTuiJian= 7,	// 七日活动 - 推荐
	EQiRiActivityQianDao= 8,	// 七日活动 - 签到
	EQiRiActivityHuoYue	= 9,	// 七日活动 - 活跃
	EQiRiActivityXiaoFei= 10,	// 七日活动 - 消费
	EQIRIActivityCollectingExchange = 11,
	EOpenChongZhi		= 12,	// 开服参拜
	ERedEnvelope		= 13,	// 红包
	ERedEnvelope_Probability = 14,	
	FaceBook			= 15,	// Facebook分享评论
	EGongGao			= 16,	// 公告
    EWing_Type          = 17,   //翅膀
    ECourageSea = 18,  // 勇气之海
	EZhuHun = 19, //兵魂
	EArenaTom = 20, //坦神兵五公里
	EZhuangBeiHeCheng = 21, //装备合成
}

public enum ActivityDaliyType
{
	None = 0,
	
	//开服参拜
	Onecharge = 4,
	OneAccumulative = 5,
	ManyDaysCharge = 6,
	
	//最大值
	Max = ManyDaysCharge + 1
}
