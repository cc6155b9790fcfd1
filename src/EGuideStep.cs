public enum EGuideStep
{
    //正数用于客户端自己的引导步骤定义{暂定101-1000}

	EGS_NONE = -1 , 	

	/// <summary>
	/// Values from here to 1038 count up from 101 in order, so inserting a step shifts every later
	/// value.
	/// </summary>
	EGS_Click_Task_Pathfinding = 101,	//寻路
	EGS_Click_Task_Continue,			//继续
	EGS_Click_Task_FinOrTake,			//交付或兑换
	
	EGS_Click_Map_Lvl01,				//世界地图主城
	EGS_Click_Map_Into,					//进入主城
	EGS_Click_Back_Button,				//返回主城
	EGS_Click_Equip_YiJian,				//左上角装备一键替换
	EGS_Click_Map_Lvl02,				//型号战区主城
	EGS_Click_Make_Button,				//铁匠铺
	EGS_Click_Map_Lvl03,				//轮回战区主城
	EGS_Click_Preparing_Button,			//出征界面右边的准备按钮
	EGS_Click_Select_Servant,			//选择帮手页签(选副将)
	EGS_Click_Add_Servant,				//加号单元格
	EGS_Click_Close_Panel,				//关闭按钮 万能关闭
	EGS_Click_Prop_Button,				//道具按钮
	EGS_Click_Use_Exp,					//使用上阳神翼的经验书
	EGS_Click_Servant_Icon,				//副将头像
	EGS_Click_Map_Lvl04,				//永劫战区主城
	EGS_Click_Equip_Button,				//装备按钮
	EGS_Click_Map_Lvl05,				//界灭战区主城
	EGS_Click_Fight_Skill,				//技能按钮
	EGS_Click_ChouJiang_Button,			//抽奖按钮
	EGS_Click_Free_Chou,				//免费抽
	EGS_Click_ChouJiang_Sure,			//抽到物品的确定
	EGS_Click_Skill_Button,             //技能图标
	EGS_CLICK_Second_Skill,				//第二个技能
	EGS_CLICK_Learn_Skill,              //学习技能
	EGS_Click_Auto_Fight,				//游历>自动
	
	/// <summary>
	/// Values from 131 on are pinned explicitly, so they stay apart from the sequence above.
	/// </summary>
	EGS_Do_Nothing = 131,//下一个状态为和外部交互的过程.
	EGS_DO_ToMap,        //下一个状态是检查又没有打开wolrdmap
	EGS_Do_HandleSame,   //下一个状态是处理类似的打开面板.
	EGS_DO_PathFinding = 134,//自动寻路至某处.
	EGS_FanPai = 135,	//翻牌
	EGS_AideIntro = 136,//游历
	EGS_TiaoZhuanBeiZhan = 137,//跳转到副将页签
	EGS_BeiZhanAddSecondeJiang = 138,//添加二线部队
	EGS_XiaoZhuShou = 139,	//小助手开启
	EGS_CloseXiaoZhuShou = 140,
	
}
