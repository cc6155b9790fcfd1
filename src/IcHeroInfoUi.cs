/*
 * Shows a creature's base stats, block rate, elemental attack and resistance values, attack type,
 * element and description, and handles breaking a hero down into rewards. UpdateRole fills the
 * labels and remembers the creature. The decompose button refuses heroes in the main role's
 * formation, routes heroes above two stars to the formation window, and otherwise checks bag space
 * and sends a decompose packet. GetRoleFenJieItemCount fills m_money, m_fengMoShi and m_iItemInfo
 * from the decompose table as a side effect. AwardDecompose later reads those fields to play the
 * reward animation, so it depends on that earlier call for the same hero.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 英雄主要信息ui
/// </summary>
public class IcHeroInfoUi : MonoBehaviour 
{
	/// <summary>
	/// Count of base stat rows; each row is looked up in CRoleDefine.g_iCountAttrIndex.
	/// </summary>
	private const int MAX_ID_TXT_ATTR_NUM = 7;
	
	/// <summary>
	/// Slots in m_oIconLabel, one attack and one resistance value per element; the editor order
	/// must match.
	/// </summary>
	private const int ID_TXT_ICON_FIRE_ATT  = 0;
	private const int ID_TXT_ICON_FIRE_DEF  = 1;
	private const int ID_TXT_ICON_ICE_ATT   = 2;
	private const int ID_TXT_ICON_ICE_DEF   = 3;
	private const int ID_TXT_ICON_LIGHTNING_ATT  = 4;
	private const int ID_TXT_ICON_LIGHTNING_DEF  = 5;
	private const int ID_TXT_ICON_POISON_ATT     = 6;
	private const int ID_TXT_ICON_POISON_DEF     = 7;
	private const int MAX_ID_TXT_ICON_NUM        = 8;
	
	private const int ID_TEXT_ATTACK_INDEX	    = 0;
	private const int ID_TEXT_ELEMENT_INDEX		= 1;
	private const int MAX_CATEGORY_INDEX		= 2;
	
	/// <summary>
	/// Heroes above this star count are sent to the formation window instead of being decomposed
	/// here.
	/// </summary>
	private const int FENJIE_LIMIT_STAR			= 2;
	
	[SerializeField] UILabel m_geDangAttr;	//格挡属性
	[SerializeField] UILabel m_roleDetail;	//英雄信息详情
	
	[SerializeField] UILabel[] m_oAttrLabel = new UILabel[MAX_ID_TXT_ATTR_NUM];	//属性，目前是7个
	[SerializeField] UILabel[] m_oIconLabel = new UILabel[MAX_ID_TXT_ICON_NUM];	//火灵、冰魄、灵雷、天灾图标
	[SerializeField] UILabel[] m_categoryLabel = new UILabel[MAX_CATEGORY_INDEX];// [0]用来显示跟随者的攻击类型:物攻or魔攻，[1]用来显示灵术
	
	private CBaseCreature m_selRole;
	
	[SerializeField]
	private UnityEngine.GameObject m_fenjieButton;
	private IcRole m_role;
	private int m_money;
	private int m_fengMoShi;
	/// <summary>
	/// Item id mapped to total count from the decompose table, filled by GetRoleFenJieItemCount and
	/// read by AwardDecompose.
	/// </summary>
	private Dictionary<int,int> m_iItemInfo = new Dictionary<int,int>();
	
	private string GeDangAttr { 
		set
		{
			if (m_geDangAttr != null)
			{
				m_geDangAttr.text = value;
			}
		}
	}
	
	private void Start()
	{
		InitButtons();
		// Only the first missing label of each array is logged, and UpdateRole writes to every
		// entry, so all must be assigned.
		for(int i = 0; i < MAX_ID_TXT_ATTR_NUM;i++)
		{
			if(null == m_oAttrLabel[i])
			{
				IcLog.LogError(string.Format("{0}is not be quoted", "m_oAttrLabel[" + i + "]"));
				break;
			}
		}
		
		for(int i = 0; i < MAX_ID_TXT_ICON_NUM;i++)
		{
			if(null == m_oIconLabel[i])
			{
				IcLog.LogError(string.Format("{0}is not be quoted", "m_oIconLabel[" + i + "]"));
				break;
			}
		}
		
		for(int i = 0; i < MAX_CATEGORY_INDEX;i++)
		{
			if(null == m_categoryLabel[i])
			{
				IcLog.LogError(string.Format("{0}is not be quoted", "m_categoryLabel[" + i + "]"));
				break;
			}
		}
	}
	
	private string RoleDetail
	{
		set
		{
			if (m_roleDetail != null)
			{
				m_roleDetail.text = value;
			}
		}
	}
	
	/// <summary>
	/// 显示英雄基础属性与灵术介绍
	/// </summary>
	public void UpdateRole(CBaseCreature pRole)
	{
		// Both fields are set even for null. m_role is null for creatures that are not IcRole,
		// which makes the decompose button do nothing.
		m_selRole = pRole;
		m_role = pRole as IcRole;
		if (pRole == null)
		{
			return;
		}
		
		int star = pRole.GetShowQuality();
		int lvl = pRole.GetAttr((int)IPD.LEVEL);		//英雄等级
		int del = pRole.GetAttr((int)IPD.DELIVERY);	//回天次数
		int sub = CGameWorld.GetRoleManager().GetLevelExe(lvl);		//升级需要的经验
		int favorLvl = pRole.GetAttr((int)IPD.FAMILARITY_LVL);	//亲密度等级
		
		//更新属性
		int attrindex = 0;
		for(int i = 0; i < MAX_ID_TXT_ATTR_NUM; ++i)
		{
			attrindex = CRoleDefine.g_iCountAttrIndex[i];
			if(attrindex == (int)IPD.SPIRIT_MAX)
			{
				// The spirit row shows the integer average of two attributes, e.g. 100 and 81 give
				// 90.
				m_oAttrLabel[i].text = string.Format("{0}: {1}", CRoleDefine.GetRoleAttrString(attrindex) , (pRole.GetValidAttr(attrindex) + pRole.GetValidAttr(21))/2);
			}
			else
			{
				m_oAttrLabel[i].text = string.Format("{0}: {1}", CRoleDefine.GetRoleAttrString(attrindex), pRole.GetValidAttr(attrindex));
			}
		}
		
		//更新格挡属性
		attrindex = (int)IPD.BLOCK;
		int iValue = pRole.GetValidAttr(attrindex);
		// Block is stored in tenths of a percent: 125 shows "12.5%".
		float fValue = ((float)pRole.GetValidAttr(attrindex) / 10f);
		GeDangAttr = string.Format("{0}:{1}%", CRoleDefine.GetRoleAttrString(attrindex), fValue);
		
		//更新灵火冰魄...
		m_oIconLabel[ID_TXT_ICON_FIRE_ATT].text = pRole.GetValidAttr((int)IPD.FIRE_ATK_MAX).ToString();
		m_oIconLabel[ID_TXT_ICON_FIRE_DEF].text = pRole.GetValidAttr((int)IPD.FIRE_RESIST_RATE).ToString();
		m_oIconLabel[ID_TXT_ICON_ICE_ATT ].text = pRole.GetValidAttr((int)IPD.ICE_ATK_MAX ).ToString();
		m_oIconLabel[ID_TXT_ICON_ICE_DEF ].text = pRole.GetValidAttr((int)IPD.ICE_RESIST_RATE ).ToString();
		m_oIconLabel[ID_TXT_ICON_LIGHTNING_ATT].text = pRole.GetValidAttr((int)IPD.THUNDER_ATK_MAX).ToString();
		m_oIconLabel[ID_TXT_ICON_LIGHTNING_DEF].text = pRole.GetValidAttr((int)IPD.THUNDER_RESIST_RATE).ToString();
		m_oIconLabel[ID_TXT_ICON_POISON_ATT].text = pRole.GetValidAttr((int)IPD.POISON_ATK_MAX).ToString();
		m_oIconLabel[ID_TXT_ICON_POISON_DEF].text = pRole.GetValidAttr((int)IPD.POISON_RESIST_RATE).ToString();
		
		//更新物理、魔法和灵术
		m_categoryLabel[0].text = pRole.GetMagicDamage() ? Language.Get("ATTACK_ATTR_MAG") : Language.Get("ATTACK_ATTR_PHY"); 
		int nAttr = pRole.GetAttr((int)IPD.ELEMENT);
		// The label key is "ATTACK_ATTR_" plus the element number, colored by element.
		m_categoryLabel[1].text = IcColorDB.GetColorFormatStr(CRoleDefine.GetAttrColor(nAttr), Language.Get("ATTACK_ATTR_" + nAttr.ToString()));
		
		RoleDetail = string.Format("    {0}",  pRole.GetTopInfo());
	}
	
	#region AwardDecompose
	
	private void InitButtons()
	{
		UIEventListener.Get(m_fenjieButton ).onClick = TriggerFenJieButton;
	}
	
	private void TriggerFenJieButton(UnityEngine.GameObject go)
	{
		if (m_role == null)
		{
			return;
		}
		
		// Heroes in the main role's formation are refused with a message.
		if (CGameWorld.MainRole().IsZhenServant(m_role))	//判断是否上阵是一项特赦～
		{
			IcMessageQueue.PushMessage("战斗副将不能分解");
			return ;
		}
		
		int iStar = m_role.GetAttr((int)IPD.POWER);	//英雄星级
		if (iStar > FENJIE_LIMIT_STAR)	//大于2星的英雄需要授权
		{
			IcCommonUIManager.Instance.DeleteWindow("attributepanel");
			IcCommonUIManager.Instance.ShowWindow("zhenpanel", EWindowOpenType.EWT_None, false);
			IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_PrepareFenJie;	//阵型页面增加授权按钮
		}
		else
		{
			OnFenJie();
		}
	}
	
	void OnFenJie()
	{
		//判断栏位是否足够（当分解成功后，显示奖励界面）
		if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < GetRoleFenJieItemCount(m_role))
		{
			Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
			return;
		}
		
		SendDecomposeServant();
		
		// Item change popups stay off until AwardDecompose turns them back on.
		IcCommonUIManager.Instance.IsShowItemChange = false;
	}
	
	int GetRoleFenJieItemCount(IcRole pRole)
	{
		m_money = 0;
		m_fengMoShi = 0;
		m_iItemInfo.Clear();
		int roleStar = pRole.GetAttr((int)IPD.POWER);
		// The decompose reward row is chosen by hero star.
		stDecomposeInfo newStInfo = CGameWorld.GetRoleManager().GetRoleDecompose(roleStar);
		
		m_money    += newStInfo.m_iMoney;
		m_fengMoShi += newStInfo.m_iFengMoShi;
		// Reads three item entries, skips ids the item manager does not know, and sums repeats;
		// ids A, A, B with counts 2, 3, 1 give A:5 and B:1, so the result is 2.
		for(int i = 0; i < 3; ++i)
		{
			if(CGameWorld.GetItemManager().Search(newStInfo.m_iItemId[i]) == null)
			{
				continue;
			}
			
			if(!m_iItemInfo.ContainsKey(newStInfo.m_iItemId[i]))
			{
				m_iItemInfo.Add(newStInfo.m_iItemId[i], newStInfo.m_iItemNum[i]);
			}
			else
			{
				m_iItemInfo[newStInfo.m_iItemId[i]] += newStInfo.m_iItemNum[i];
			}
		}
		
		int itemNum = m_iItemInfo.Count;
		return itemNum;
	}
	
	public bool SendDecomposeServant()
	{
		CNet pNet = CGameWorld.GetApp().MapNet;
		if (pNet != null)
		{
			CG_CmdPacket cmd = pNet.BeginWrite();
			if (cmd != null)
			{
				// Layout is command, decompose action, a byte 1, then the hero data id. It returns
				// false when there is no net or packet.
				cmd.WriteShort((short)GameCmd.C_COMPOSE_CMD);
				cmd.WriteByte((sbyte)ComposeCmdAction.CL_COMPOSE_CMD_SERVANT_DECOMPOSE);
				cmd.WriteByte((sbyte)1);
				cmd.WriteInt(m_role.m_iDataId);
				return pNet.Send (cmd);
			}
		}

		return false;
	}
	
	public void AwardDecompose()
	{
		IcGetAward award = IcGetAward.CreateInstance();
		if (award != null)
		{
			// Reward slots are numbered from 0 in order, skipping zero money or stone. Items pass
			// their negated id as the award type.
			int index = -1;
			if (m_money != 0)
			{
				index ++;
				award.SetAward(index, (int)EAwardType.eAward_Money, m_money);
			}
			if ( m_fengMoShi != 0)
			{
				index ++;
				award.SetAward(index, (int)EAwardType.eAward_Feng_Stone, m_fengMoShi);
			}
			foreach (var item in m_iItemInfo)
			{
				index++;
				award.SetAward(index, -item.Key, item.Value);
			}
			award.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
		}
		
		if (IcCommonUIManager.Instance.HeroUiManage != null)
		{
			// Hands the decomposed hero to the hero manager's SetNewRole.
			IcCommonUIManager.Instance.HeroUiManage.SetNewRole(m_role);
		}
		
		IcCommonUIManager.Instance.IsShowItemChange = true;
	}
	
	#endregion AwardDecompose
}
