/// <summary>
/// 活动状态类型 【 按位表示状态】
/// </summary>
public enum EHuoDongStateType
{
    EHuoDongState_7_LiBao_JiHuo = 1,			// 七日礼包，激活状态
	/// <summary>
	/// The gift days and their flags alternate irregularly, and the bit for the second day's flag
	/// is missing. Read each value by its name, not by any pattern.
	/// </summary>
	EHuoDongState_7_LiBao_0_Can = 2,			// 当前天是否可领
    EHuoDongState_7_LiBao_0 = 4,         		// 七日礼包，第1天
    EHuoDongState_7_LiBao_1 = 8,		 		// 七日礼包，第2天
    EHuoDongState_7_LiBao_2_Can = 16,    		// 当前天是否可领
	EHuoDongState_7_LiBao_2 = 32,		 		// 七日礼包，第3天
    EHuoDongState_7_HuoYue_Hero = 64,    		// 七日活跃，获得英雄
    EHuoDongState_7_HuoYue_BuyLiBao = 128,		// 七日活跃，购买礼包
    EHuoDongState_7_HuoYue_FuLi = 256,			// 七日活跃，福利
    EHuoDongState_7_HuoYue_YueKa = 512,			// 七日活跃，月卡
    EHuoDongState_7_HuoYue_ChengZhang = 1024,	// 七日活跃，成长基金
    EHuoDongState_7_HuoYue_QianDao = 2048,   	// 七日活跃，签到
    EHuoDongState_7_HuoYue_XiaoFei = 4096,   	// 七日活跃，消费
    EHuoDongState_7_HuoYue_Get = 8192,			// 七日活跃，可领取
    /// <summary>
    /// The seven sign-in days take bits 14 to 20, so day n is 16384 &lt;&lt; n.
    /// </summary>
    EHuoDongState_7_QianDao_Day_0 = 16384,		// 签到[原始按位为1时签到了，详细规则请查看定义]
    EHuoDongState_7_QianDao_Day_1 = 32768,		// 签到[原始按位为1时签到了，详细规则请查看定义]
    EHuoDongState_7_QianDao_Day_2 = 65536,		// 签到[原始按位为1时签到了，详细规则请查看定义]
    EHuoDongState_7_QianDao_Day_3 = 131072,		// 签到[原始按位为1时签到了，详细规则请查看定义]
    EHuoDongState_7_QianDao_Day_4 = 262144,		// 签到[原始按位为1时签到了，详细规则请查看定义]
    EHuoDongState_7_QianDao_Day_5 = 524288,		// 签到[原始按位为1时签到了，详细规则请查看定义]
    EHuoDongState_7_QianDao_Day_6 = 1048576,	// 签到[原始按位为1时签到了，详细规则请查看定义]
    /// <summary>
    /// The claim flags start at bit 21, and only days 0 to 2 are defined here.
    /// </summary>
    EHuoDongState_7_QianDao_Day_Get_0 = 2097152,// 签到-领取
    EHuoDongState_7_QianDao_Day_Get_1 = 4194304,// 签到-领取
    EHuoDongState_7_QianDao_Day_Get_2 = 8388608,// 签到-领取
    /// <summary>
    /// Bit 24 marks that today's sign-in is available.
    /// </summary>
    EHuoDongState_7_QianDao_Day_Can = 16777216, // 签到-当天
};
