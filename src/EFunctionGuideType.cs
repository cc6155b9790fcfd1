/// <summary>
/// Apart from EFT_None at -1, every member is implicit and counts up from EFT_QiangHua = 0, so each
/// value is its position; for example, EFT_HuoDong is 2. Inserting or reordering members renumbers
/// every later one and changes the meaning of any stored code.
/// </summary>
public enum EFunctionGuideType
{
	EFT_None = -1,
	
	EFT_QiangHua = 0,
	EFT_XiLian,
	EFT_HuoDong,
	EFT_TiaoZhan,
	EFT_SheJiao,
	EFT_TuiJianFriend,
	EFT_SangJinHuSong,
	EFT_JingJiChang,
	EFT_MoWangBaoZang,
	EFT_MaoXian,
	EFT_KunNanMoShi,
	EFT_GongHui,
	EFT_YingXiongShiLian,
	EFT_QiYuan,
	EFT_FuMoZhengTu,
	EFT_FuMoRenWu,		//伏魔任务
	EFT_FuMoZhiTa,
	EFT_GongMoShiLian,
	EFT_JingJiTuanZhan,
	EFT_DuoRenXunBao,
	EFT_JueSe,
	EFT_JueSeRole,
	EFT_ZhuHun,
	EFT_MingKe,
	EFT_ShouHuNvShen,
	EFT_JingJiDanTao,
	EFT_YongChuangLianYu,
	EFT_ShengXing,
	EFT_JinJie,
	EFT_JiNengShengJi,
	EFT_YiJi,
	EFT_ZhaoHuan,
	EFT_RongYuShangDian,
	EFT_GuildDuiHuan,
	EFT_FanPai,
	EFT_XiLianCaiLiao,
	EFT_XiLianButton,
	EFT_DuoBaoFuWen,
	EFT_DuoBaoQiangDuo,
	EFT_AddFriend,//推荐好友
	EFT_FingerMove,
	EFT_NormalAtt,
	EFT_SkillAtt,
	EFT_AutoFight,
	EFT_StrengthEquip,
	EFT_JunXian,
	EFT_JunXianShengJi,
	EFT_FuBenYiJi,
	EFT_GodGive, //神赐
}
