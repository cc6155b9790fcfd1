/*
 * Shows the intimacy (favor) panel for the selected hero: four resistance values with the bonus
 * given at the current favor level, the element attack bonus, level, favor level and experience
 * bar, a 90-row list of per-level effects, and the favor items in the pack. UpdateRole is the
 * entry point when the selection changes; it fills every label, records the current bonuses as the
 * baseline, and rebuilds the effect list. Using an item, whether from a slot click, the shared
 * slot-selected event or the use-all button, goes through AddFavor, which checks the limits, sends
 * a packet to the map net and asks the hero manager to wait. UpdateFavour and UpdateRoleAttr then
 * refresh the labels. They compare new bonuses against m_befAttrs and iOldEleAttr and float any
 * gains as text effects. In use-all mode UpdateFavour calls the button handler again, so items are
 * sent one per round trip until none are left or a limit stops AddFavor.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using Object = UnityEngine.Object;

/// <summary>
/// 英雄亲密度ui,显示锁亲密度对属性加成等信息
/// </summary>
public class IcHeroFriendlyUi : MonoBehaviour 
{
	/// <summary>
	/// Null means an empty panel. UpdateRole only redraws when a different reference arrives, so
	/// OnEnable clears this to force a full redraw.
	/// </summary>
	private IcRole m_selectRole;			//选中的英雄

	private const int ATTR_COUNT = 4;		//下列属性的数量

	[SerializeField] UISprite m_heroPic;	//英雄图片
	[SerializeField] UILabel m_eleAttValue;	//英雄职业加成
	[SerializeField] UILabel m_roleName;	//英雄名
	[SerializeField] UILabel m_roleLvl;		//英雄等级
	[SerializeField] UILabel m_favorValue;	//英雄好感度值
	/// <summary>
	/// Index 0..3 follows m_indexToAttr and the switch in SetAttrs, so the array must hold
	/// ATTR_COUNT labels or SetAttrs goes out of range.
	/// </summary>
	[SerializeField] UILabel[] m_attrValue = new UILabel[ATTR_COUNT];	//灵火、冰魄、天禀、灵雷

	[SerializeField] IcAffectDisplay m_affectTemplate;		//等级效果模版
	[SerializeField] UIDraggablePanel m_itemPanel;			//道具容器
	[SerializeField] UIDraggablePanel m_affectPanel;		//等级效果容器
	[SerializeField] UIGrid m_itemGrid;						//道具格子
	[SerializeField] UIGrid m_affectGrid;					//等级效果格子

	[SerializeField] UILabel m_nextAffect;		//下一级的效果
	[SerializeField] UISlider m_favorExpSlider;	//亲密度经验条
	[SerializeField] UILabel m_favorExp;

	private IcHeroUiManage m_pHeroManage;

	/// <summary>
	/// Maps label index to resistance attribute id. SetAttrs and SetAttrEffect read it, and
	/// SetAttrs picks the favor fields in the same order.
	/// </summary>
	private int[] m_indexToAttr = new int[]{ //灵火、冰魄、天禀、灵雷，编辑器上的顺序不能改了~！
		(int)IPD.FIRE_RESIST_RATE,	// 灵火
		(int)IPD.ICE_RESIST_RATE,	// 冰魄
		(int)IPD.POISON_RESIST_RATE,	// 天禀
		(int)IPD.THUNDER_RESIST_RATE	// 灵雷
	};

	#region ENTITY_FIELD
	/// <summary>
	/// Element attack bonus from the favor table last shown, -1 before any hero. SetEleAttr pops up
	/// only the difference, e.g. 10 then 15 shows "+5".
	/// </summary>
	private int iOldEleAttr = -1;	//职业加成数量

	//英雄等级
	private System.Text.StringBuilder lvlBuilder = new System.Text.StringBuilder(8);
	//英雄好感度
	private System.Text.StringBuilder favorBuilder = new System.Text.StringBuilder(32);

	/// <summary>
	/// Per-resistance gain found by the last SetAttrs call with isAddFavor true; read by
	/// SetAttrEffect.
	/// </summary>
	private int[] m_addAttrs = new int[4];

	/// <summary>
	/// Last seen favor bonus per resistance, the baseline for the next comparison.
	/// </summary>
	private int[] m_befAttrs = new int[4];

	private System.Text.StringBuilder activeBuilder = new System.Text.StringBuilder(32);

	/// <summary>
	/// Effect rows for favor levels 1..90, created lazily by UpdateAffect and reused across heroes;
	/// the size matches the level cap checked in AddFavor.
	/// </summary>
	private IcAffectDisplay[] m_affectDisplay = new IcAffectDisplay[90];

	private System.Text.StringBuilder affectBuilder = new System.Text.StringBuilder(32);

	/// <summary>
	/// Element attack attribute ids, indexed by element value minus one (elements 1..4), read by
	/// GetEleAttIndex.
	/// </summary>
	private int[] m_eleAttIndex = new int[]{
		(int)IPD.FIRE_ATK_MAX,
		(int)IPD.ICE_ATK_MAX,
		(int)IPD.POISON_ATK_MAX,
		(int)IPD.THUNDER_ATK_MAX
	};

	#endregion

	[SerializeField] private UnityEngine.GameObject m_buttons;		//按钮节点

	[SerializeField] UnityEngine.GameObject m_activityAward;		//抢水晶
	[SerializeField] UnityEngine.GameObject m_mallButton;			//商城
	[SerializeField] UnityEngine.GameObject m_yijianButton;			//一键使用

	public UnityEngine.GameObject m_templateSlot;		//模板格

	/// <summary>
	/// Write-only setter that does nothing when the label is not assigned.
	/// </summary>
	private string EleAttValue { 
		set
		{
			if (m_eleAttValue != null)
			{
                m_eleAttValue.text = value;
			}
		}
	}

	private void Start()
	{
		// Any favor slot selected through the shared event adds favor to the current hero;
		// OnDestroy removes the handler again.
		IcCommonUIManager.Instance.OnSlotSelected += AddFavor;

		InitButtons();
	}

	private void OnDestroy()
	{
		if (IcCommonUIManager.Instance.OnSlotSelected != null)
		{
			IcCommonUIManager.Instance.OnSlotSelected -= AddFavor;
		}
	}

	private void OnEnable()
	{
		// Cleared so the next UpdateRole sees a change even for the same hero and rebuilds
		// everything.
		m_selectRole = null;

		// Shows bare resistance names with zero values until a hero is set.
		for (int i=0; i<ATTR_COUNT; ++i)
		{
			SetAttrs(i, 0);
		}

		// Rebuilds the item list from the current pack each time the panel opens.
		UpdateItem();
	}

	private void InitButtons()
	{
		if (m_yijianButton != null)
		{
			UIEventListener.Get(m_yijianButton ).onClick = TriggerYiJianButton;
		}
	}

	/// <summary>
	/// 是否有加亲密道具，一键使用
	/// </summary>
	private void TriggerYiJianButton(UnityEngine.GameObject go)
	{
		// Sends only the first favor item. The flag makes UpdateFavour call this again after the
		// reply, consuming one item per round trip, and an empty pack clears the flag to end the
		// chain.
		CIsContainer container = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK);

		List<CIsObject> item = container.GetItemByIsType(EIsType.EIS_FAVOR,false);
		if (item == null || item.Count == 0)
		{
			m_bIsYiJian = false;
			return;
		}
		CIsObject tmp = item[0];
		AddFavor(null, tmp);

		m_bIsYiJian = true;
	}

	bool m_bIsYiJian = false;

	/// <summary>
	/// 更新英雄，切换英雄调用，若是同一位置的英雄，则不调用
	/// </summary>
	public void UpdateRole(IcHeroUiManage pManage, IcRole pRole)
	{
		// Any role update stops a running use-all chain.
		m_bIsYiJian = false;
		m_pHeroManage = pManage;
		// For the same reference nothing is redrawn, though the manager and the flag above are
		// still updated.
		if (pRole != m_selectRole)
		{
			m_selectRole = pRole;
			// Cleared first, so a hero whose element is outside 1..4 shows an empty element line.
			EleAttValue = string.Empty;
			if (pRole == null)
			{
				for (int i=0; i<ATTR_COUNT; ++i)
				{
					SetAttrs(i, 0);
				}

				SetHeroPic(string.Empty);
				SetName(string.Empty);
				SetLvl(0);
				SetFavor(0);
				SetNextAffect(-1,0);
				SetFavorExp(0,0);
			}
			else
			{
				int metierType = pRole.GetAttr((int)IPD.METIER);
				int faLvl = pRole.GetAttr((int)IPD.FAMILARITY_LVL);

				for (int i=0; i<ATTR_COUNT; ++i)
				{
					int iAttr = m_indexToAttr[i];
					int iVal = pRole.GetValidAttr(iAttr);
					// isAddFavor false records this hero's bonuses as the baseline, so later gains
					// are not measured against the previous hero.
					SetAttrs(i, iVal, metierType, faLvl, false);
				}
				SetHeroPic(pRole.IconSprite);
				SetName(pRole.GetName());
				SetLvl(pRole.GetAttr((int)IPD.LEVEL));

				int exp = pRole.GetAttr((int)IPD.FAMILARITY);
				SetFavor(faLvl);
				SetNextAffect(metierType, faLvl);
				// The bar runs from 0 to the experience needed at the current favor level, taken
				// from the role manager.
				SetFavorExp(exp, CGameWorld.GetRoleManager().GetFavorExe(faLvl));

				if (pRole != null)
				{
					int ele = pRole.GetAttr((int)IPD.ELEMENT);

					// 0 means the element is outside 1..4 and has no element bonus.
					int eleIndex = GetEleAttIndex(ele);
					if (eleIndex != 0)
					{
						string eleAtt = CRoleDefine.GetRoleAttrString(eleIndex);
						int iEleAtt = pRole.GetValidAttr(eleIndex);
						stAffect affect = CGameWorld.GetAffectManger().GetFavorAffect(metierType, faLvl);
						int iAffAtt = affect.iEleAtt;
						// Name, current value, then the favor bonus in green in parentheses, using
						// NGUI color tags.
						EleAttValue = string.Format("{0} {1}[00FF00]({2})", eleAtt, iEleAtt, iAffAtt);

						// Baseline for the gain popup in SetEleAttr.
						iOldEleAttr = iAffAtt;
					}
				}
			}
			// The effect list is rebuilt only on a role change; UpdateFavour only flips trigger
			// flags.
			UpdateAffect();
		}
	}

	/// <summary>
	/// Re-reads the resistances with isAddFavor true, so SetAttrs records gains, then floats them.
	/// It assumes UpdateRole already set the baseline for this hero; otherwise gains are measured
	/// from zero.
	/// </summary>
	public void UpdateRoleAttr()
	{
		if (this.m_selectRole != null)
		{
			int metierType = m_selectRole.GetAttr((int)IPD.METIER);
			int faLvl = m_selectRole.GetAttr((int)IPD.FAMILARITY_LVL);

			for (int i=0; i<ATTR_COUNT; ++i)
			{
				int iAttr = m_indexToAttr[i];
				int iVal = m_selectRole.GetValidAttr(iAttr);
				SetAttrs(i, iVal, metierType, faLvl, true);
			}

			SetEleAttr();
			SetAttrEffect();
		}
	}

	void SetEleAttr()
	{
		if (this.m_selectRole != null)
		{
			int metierType = m_selectRole.GetAttr((int)IPD.METIER);
			int faLvl = m_selectRole.GetAttr((int)IPD.FAMILARITY_LVL);
			int ele = m_selectRole.GetAttr((int)IPD.ELEMENT);

			int eleIndex = GetEleAttIndex(ele);
			if (eleIndex != 0)
			{
				string eleAtt = CRoleDefine.GetRoleAttrString(eleIndex);
				int iEleAtt = m_selectRole.GetValidAttr(eleIndex);
				stAffect affect = CGameWorld.GetAffectManger().GetFavorAffect(metierType, faLvl);
				int iAffAtt = affect.iEleAtt;
				EleAttValue = string.Format("{0} {1}[00FF00]({2})", eleAtt, iEleAtt, iAffAtt);

				// Any change moves the baseline, but only a rise produces a popup.
				if (iAffAtt != iOldEleAttr)
				{
					int addAtt = 0;
					addAtt = iAffAtt - iOldEleAttr;
					if (addAtt > 0)
					{
						List<string> eAttrList = new List<string>();
						eAttrList.Add(string.Format("[00ff00]{0}: +{1}[-]", CRoleDefine.GetRoleAttrString(eleIndex), addAtt));

						if (IcCommonUIManager.Instance.TextEffectUIManage != null)
						{
							IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(eAttrList, 0);
						}
					}
					iOldEleAttr = iAffAtt;
				}
			}
		}
	}

	

	private void SetHeroPic(string picName)
	{
		if (m_heroPic != null)
		{
			m_heroPic.spriteName = picName;
		}
	}

	private void SetName(string name)
	{
		if (m_roleName != null)
		{
			m_roleName.text = name;
		}
	}

	private void SetLvl(int lvl)
	{
		if (m_roleLvl != null)
		{
			// Setting Length to 0 clears the reused builder; level 35 gives "Lv.35".
			lvlBuilder.Length = 0;
			lvlBuilder.Append("Lv.").Append(lvl);
			m_roleLvl.text = lvlBuilder.ToString();
		}
	}
	
	private void SetFavor(int favor)
	{
		if (m_favorValue != null)
		{
			string prefix = Language.Get("Favor");
			favorBuilder.Length = 0;
			favorBuilder.Append(prefix).Append(": ")
				.Append("[FF0000]").Append(favor);
			m_favorValue.text = favorBuilder.ToString();
		}
	}

	/// <summary>
	/// Overload without the favor table, used when no hero is shown; it shows name and value only.
	/// </summary>
	private void SetAttrs(int index, int attrVal)
	{
		if (m_attrValue[index] != null)
		{
			int iAttr = m_indexToAttr[index];
			string eAttr = CRoleDefine.GetRoleAttrString(iAttr);

			m_attrValue[index].text = string.Format ("{0} {1}", eAttr, attrVal);
		}
	}

	private void SetAttrs(int index, int attrVal, int metier, int favorLvl, bool isAddFavor)
	{
		if (m_attrValue[index] != null)
		{
			int iAttr = m_indexToAttr[index];
			string eAttr = CRoleDefine.GetRoleAttrString(iAttr);

			// Bonus row for this metier at this favor level; the switch picks the field matching
			// the label index.
			stAffect affect = CGameWorld.GetAffectManger().GetFavorAffect(metier, favorLvl);

			int iFastenness = 0;
			switch (index)
			{
			case 0: iFastenness = affect.iFireFastness; break;
			case 1: iFastenness = affect.iIceFastness; break;
			case 2: iFastenness = affect.iDuFastness; break;
			case 3: iFastenness = affect.iLeiFastness; break;
			default: iFastenness = 0; break;
			}

			m_attrValue[index].text = string.Format ("{0} {1}[00FF00]({2})", eAttr, attrVal, iFastenness);

			// Example: baseline 20 and new 25 give a gain of 5 and a baseline of 25. A new value
			// of 20 or less gives 0 and keeps the baseline.
			if (!isAddFavor)
			{
				m_addAttrs[index] = iFastenness;
				m_befAttrs[index] = iFastenness;
			}
			else if (iFastenness > m_befAttrs[index])
			{
				m_addAttrs[index] = iFastenness - m_befAttrs[index];
				m_befAttrs[index] = iFastenness;
			}
			else
			{
				m_addAttrs[index] = 0;	//无变化
			}
		}
	}

	/// <summary>
	/// Collects one line per resistance whose last gain is positive. The list is handed over even
	/// when it is empty.
	/// </summary>
	void SetAttrEffect()
	{
		int eAttr = 0;
		List<string> eAttrList = new List<string>();
		for (int i = 0; i < ATTR_COUNT; ++i)
		{
			eAttr = m_indexToAttr[i];
			if (m_addAttrs[i] > 0)
			{
				eAttrList.Add(string.Format("[00ff00]{0}: +{1}[-]", CRoleDefine.GetRoleAttrString(eAttr), m_addAttrs[i]));
			}
		}

		if (IcCommonUIManager.Instance.TextEffectUIManage != null)
		{
			IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(eAttrList, 0);
		}
	}

	private void SetNextAffect(int metier, int curLevel)
	{
		if (m_nextAffect != null)
		{
			// active true makes GetAffectImprove color the plus sign green.
			string desc = string.Format("{0}: {1}", Language.Get("NextLevel"), GetAffectImprove(metier, curLevel, true));
			m_nextAffect.text = desc;
		}
	}

	private void SetFavorExp(int curExp, int maxExp)
	{
		if (m_favorExpSlider != null)
		{
			// Guards the division when the table gives 0; e.g. 30 of 120 gives 0.25.
			if (maxExp == 0)
			{
				m_favorExpSlider.sliderValue = 0;
			}
			else
			{
				m_favorExpSlider.sliderValue = (float)curExp/maxExp;
			}
		}
		if (m_favorExp != null)
		{
			m_favorExp.text = string.Format("{0}/{1}", curExp, maxExp);
		}
	}

	void AddFavor(UnityEngine.GameObject go, System.Object pObj)
	{
		// The event payload can be any object; only a CIsObject goes on.
		var slot = pObj as CIsObject;
		if (m_selectRole == null || slot == null)
		{
			return;
		}

		CIsContainer favorContainer = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK);
		// Only an item currently in the pack and of favor type is sent, so selections from other
		// windows sharing the event are ignored.
		List<CIsObject> favorItems = favorContainer != null ? favorContainer.GetItemByIsType(EIsType.EIS_FAVOR, false) : null;
		if (favorItems == null || !favorItems.Contains(slot))
		{
			return;
		}

		int iLevel = m_selectRole.GetAttr((int)IPD.FAMILARITY_LVL);
		
		// 90 is the same cap as the effect list size.
		if (iLevel >= 90)
		{
			IcMessageQueue.PushMessage(Language.Get("Favor_Max_Limit"));
			return;
		}
		
		// Favor level may not pass the hero level; a level 20 hero stops at favor 20.
		if (iLevel >= m_selectRole.GetAttr((int)IPD.LEVEL))
		{
			IcMessageQueue.PushMessage(Language.Get("Favor_Level_Limit"));
			return;
		}
		
		CNet pNet = CGameWorld.GetApp().MapNet;
		if (pNet != null  )
		{
			CG_CmdPacket cmd = pNet.BeginWrite();
			if (cmd != null)
			{
				// Layout is command, sub-action, hero data id, item object id; the server reads in
				// this order.
				cmd.WriteShort((short)GameCmd.C_GENERAL_CMD);
				cmd.WriteByte((sbyte)GeneralCmdAction.CL_GENERAL_CMD_CS);
				cmd.WriteInt(m_selectRole.m_iDataId);
				cmd.WriteInt((int)(slot.m_oId));
				
				// Waits only if the send succeeded; m_pHeroManage comes from UpdateRole.
				if (pNet.Send(cmd))
				{
					// 等待服务器的更新消息
					m_pHeroManage.BeginWait();
				}
			}
		}
	}

	/// 添加或者消耗好感度后服务器的返回信息
	public void UpdateFavour(int iExp)
	{
		if (this.m_selectRole != null)
		{
			// 更新好感度
			int iLevel = m_selectRole.GetValidAttr((int)IPD.FAMILARITY_LVL);
			// Refreshes favor labels, marks newly reached effect rows, and rebuilds the item list
			// because an item was used.
			int iExperience = m_selectRole.GetValidAttr((int)IPD.FAMILARITY);
			
			SetFavor(iLevel);
			SetNextAffect(m_selectRole.GetAttr((int)IPD.METIER), iLevel);
			SetFavorExp(iExperience, CGameWorld.GetRoleManager().GetFavorExe(iLevel));
			UpdateAffectTrigger();
			UpdateItem();

			// Only a positive gain produces a message.
			if (iExp > 0)
			{
				string str = Language.Get("FavorNum");
				if (str != null)
				{
					IcMessageQueue.PushMessage(string.Format("{0} point {1} {2}", str, Language.Get("Increase"), iExp));
				}
			}

			// Continues a running use-all chain.
			if (m_bIsYiJian)
			{
				TriggerYiJianButton(null);
			}
		}
	}
			
	#region Font Feed

	//更新卷轴
	void UpdateItem()
	{
		if(m_itemPanel == null)
		{
			return;
		}
		
		//字格容器
		var t = m_itemPanel.transform;
		//去掉之前的孩子
		CUtil.DeleteAllChildren(t.gameObject);

		//搜索背包中类型为EIS_FAVOR的道具
		CIsContainer container = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK);
		if (container == null)
		{
			return;
		}

		List<CIsObject> item = container.GetItemByIsType(EIsType.EIS_FAVOR, false);
		// With items, the alternate-source buttons are hidden and use-all is shown; without items
		// it is the reverse.
		if (item != null && item.Count > 0)
		{
			if (m_buttons != null)
			{
				m_buttons.SetActive(false);
			}
			if (m_yijianButton!= null)
			{
				m_yijianButton.SetActive(true);
			}
			//设置图标
			for (int i = 0, cnt = item.Count; i < cnt; i++)
			{
				//创建亲密道具图标，图标模板，单个图标，单格，图素（显示图片的，英文打错了。。。）
				Object obj = Object.Instantiate(m_templateSlot.gameObject);
				if (obj != null)
				{
					UnityEngine.GameObject go = obj as UnityEngine.GameObject;
					CUtil.AddChild(t, go.transform);	//添加图标
					IcSlot slot = go.GetComponent<IcSlot>();
					if(slot != null)
					{
						slot.ServedObj = item[i];
						slot.Name = string.Format("{0}[00FF00]+{1}", Language.Get("FavorNum"), item[i].QueryItem().m_iVNum0);
					}
					IcItemDisplay display = go.GetComponent<IcItemDisplay>();
					if (display != null)
					{
						display.SetItem(item[i]);
						display.callFunc = pItem => AddFavor(null, pItem);
					}
				}
				else
				{
					break;
				}
			}
			//设置容器
			if (m_itemGrid != null)
			{
				// Lays out the new children in the grid after they are added.
				m_itemGrid.Reposition();
			}
		}
		else
		{
			if (m_buttons != null)
			{
				m_buttons.SetActive(true);
			}

			if (m_yijianButton!= null)
			{
				m_yijianButton.SetActive(false);
			}

			if (m_activityAward != null)
			{
				// Assigning with = replaces any earlier handler, so repeated rebuilds do not stack
				// calls.
				UIEventListener.Get(m_activityAward ).onClick = OnTriggerActivityAward;			//抢水晶
			}

			if (m_mallButton != null)
			{
				UIEventListener.Get(m_mallButton ).onClick = OnTriggerMallButton;			//商城
			}
		}
	}

	#endregion

	#region Affect Feed
	/// <summary>
	/// 更新等级效果
	/// </summary>
	void UpdateAffect()
	{
		// Without these references or a hero, the list keeps its previous rows.
		if (m_affectPanel == null || m_affectTemplate == null)
		{
			return;
		}
		
		if (m_selectRole == null)
		{
			return;
		}

		//父容器transform
		var t = m_affectPanel.transform;

		int metier = m_selectRole.GetAttr((int)IPD.METIER);
		int curLevel = m_selectRole.GetAttr((int)IPD.FAMILARITY_LVL);

		string word_active = Language.Get("Active");
		// If a row fails to instantiate the loop stops, leaving later rows absent.
		for (int i = 0; i < 90; i++)
		{
			if (m_affectDisplay[i] == null)
			{
				Object obj = Object.Instantiate(m_affectTemplate.gameObject);
				if (obj != null)
				{
					UnityEngine.GameObject go = obj as UnityEngine.GameObject;
					CUtil.AddChild(t, go.transform);	//添加图标
					IcAffectDisplay affDis = go.GetComponent<IcAffectDisplay>();
					m_affectDisplay[i] = affDis;
				}
			}
			
			if (m_affectDisplay[i] != null)
			{
				activeBuilder.Length = 0;

				// Row i describes reaching level i+1 and is triggered when i < curLevel; with
				// curLevel 3, rows 0..2 are triggered.
				bool isTriggered = i < curLevel;
				// GetAffectImprove compares table rows i and i+1, so this is the gain of that
				// step.
				activeBuilder.Append(word_active).Append(": ").Append(GetAffectImprove(metier, i, isTriggered));

				m_affectDisplay[i].SetLevel(i + 1);
				m_affectDisplay[i].SetDescription(activeBuilder.ToString());

				m_affectDisplay[i].trigger = isTriggered;
			}
			else
			{
				break;
			}
		}
		
		if(m_affectGrid != null)
		{
			m_affectGrid.Reposition();
		}
		
		// Resets, then scrolls by one 52-unit row per level so the current level sits near the
		// top. The clamp to 0..85 keeps the end of the list in view; curLevel 10 moves 468 and
		// curLevel 0 moves 0.
		m_affectPanel.ResetPosition();

		int lvl = Mathf.Clamp(curLevel-1, 0, 85);		//curLevel-1是第一个未触发的亲密度技能，向上归85个高度，所以这里限制上限为90-5=85
		m_affectPanel.MoveRelative(new Vector3(0,lvl * AFFECT_DISPLAY_HEIGHT,0));
	}

	private const float AFFECT_DISPLAY_HEIGHT = 52f;	//每个等级效果高度，模板高度

	private void UpdateAffectTrigger()
	{
		// Only sets flags to true and never clears them; rows come from UpdateAffect, and
		// m_selectRole must be set.
		int curLevel = m_selectRole.GetAttr((int)IPD.FAMILARITY_LVL);
		for (int i=0; i<curLevel; ++i)
		{
			if (m_affectDisplay[i] != null)
			{
				m_affectDisplay[i].trigger = true;
			}
		}
	}


	/// <summary>
	/// 取得从当前亲密度可以增长到的下一级属性
	/// </summary>
	private string GetAffectImprove(int metier, int curLevel, bool active)
	{
		// Reports only the first attribute that rises from curLevel to curLevel+1, checked in this
		// order: element attack, fire, ice, poison, thunder. It returns empty if either row is
		// missing or nothing rises; e.g. element attack 10 to 12 gives the attribute name and
		// "+2".
		stAffect affectCur = CGameWorld.GetAffectManger().GetFavorAffect(metier, curLevel);
		stAffect affectNext = CGameWorld.GetAffectManger().GetFavorAffect(metier, curLevel + 1);

		if (affectCur != null && affectNext != null)
		{
			affectBuilder.Length = 0;
			
			string plus = active ? "[00FF00]+" : "+";

			int iAddValue = affectNext.iEleAtt - affectCur.iEleAtt;

			if (m_selectRole != null)
			{

				int ele = m_selectRole.GetAttr((int)IPD.ELEMENT);
				
				int eleIndex = GetEleAttIndex(ele);
				if(eleIndex != 0 && iAddValue > 0)
				{
					affectBuilder.Append(CRoleDefine.GetRoleAttrString(eleIndex)).Append(plus).Append(iAddValue);
					return affectBuilder.ToString();
				}
			}

			iAddValue = affectNext.iFireFastness - affectCur.iFireFastness;
			if (iAddValue > 0)
			{
				// 灵火
				affectBuilder.Append(CRoleDefine.GetRoleAttrString((int)IPD.FIRE_RESIST_RATE)).Append(plus).Append(iAddValue);
				return affectBuilder.ToString();
			}

			iAddValue = affectNext.iIceFastness - affectCur.iIceFastness;
			if (iAddValue > 0)
			{
				// 冰魄
				affectBuilder.Append(CRoleDefine.GetRoleAttrString((int)IPD.ICE_RESIST_RATE)).Append(plus).Append(iAddValue);
				return affectBuilder.ToString();
			}

			iAddValue = affectNext.iDuFastness - affectCur.iDuFastness;
			if (iAddValue > 0)
			{
				// 天禀
				affectBuilder.Append(CRoleDefine.GetRoleAttrString((int)IPD.POISON_RESIST_RATE)).Append(plus).Append(iAddValue);
				return affectBuilder.ToString();
			}

			iAddValue = affectNext.iLeiFastness - affectCur.iLeiFastness;
			if (iAddValue > 0)
			{
				// 灵雷
				affectBuilder.Append(CRoleDefine.GetRoleAttrString((int)IPD.THUNDER_RESIST_RATE)).Append(plus).Append(iAddValue);
				return affectBuilder.ToString();
			}

			return string.Empty;
		}

		return string.Empty;
	}
	#endregion

	/// 取得要添加的职业加成类型
	private int GetEleAttIndex(int iEle)
	{
		// Elements 1..4 map to m_eleAttIndex[0..3]; anything else gives 0, which callers treat as
		// no element.
		if (iEle < 1 || iEle > 4)
		{
			return 0;
		}

		return m_eleAttIndex[iEle-1];
	}

	void OnTriggerActivityAward(UnityEngine.GameObject go)
	{
		// The crystal activity needs the main role at or above the unlock level from the UI data
		// manager; otherwise a message shows that level.
		int unlockLvl = CGameWorld.GetUIDataManager().GetTuanZhanLvl((int)EActiveWindowID.EAWID_CRYSTAL);
		if (CGameWorld.MainRole().GetLevel() < unlockLvl)
		{
			IcMessageQueue.PushMessage(string.Format(Language.Get("Open_ZhanZheng_Level"), unlockLvl));
			return;
		}
		// Closes the named panel before opening the crystal window.
		IcCommonUIManager.Instance.DeleteWindow("activitypanel");
		IcCommonUIManager.Instance.ShowWindow ("crystalContention", EWindowOpenType.EWT_None, false);
	}

	void OnTriggerMallButton(UnityEngine.GameObject go)
	{
		// Closes the named panel before opening the shop.
		IcCommonUIManager.Instance.DeleteWindow("peiyangpanel");
		IcCommonUIManager.Instance.ShowWindow ("shoppanel", EWindowOpenType.EWT_None, false);
	}
}
