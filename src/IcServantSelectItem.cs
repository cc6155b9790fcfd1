/*
 * Shows one selectable helper entry for an IcServantSelect owner, filled by one of three
 * UpdateInfo overloads: an IcRole, a stGuildMecenary or a stGuildMemberData. Each overload clears
 * the labels and sets the corner icon. When its source is not null, it stores the owner and source
 * and rebuilds a single IcSlot under m_jiang from m_templateSlot. A click on m_button, which is
 * wired in Start, runs ClickSelect; it passes the first stored source, checking role, then
 * mercenary, then member data, to the matching owner method, then lets the new-guide UI advance.
 */
using UnityEngine;


public class IcServantSelectItem : MonoBehaviour 
{
	/// <summary>
	/// Sprite names for m_selIcon: the first is used by the role and mercenary overloads, the
	/// second by the guild-member overload.
	/// </summary>
	private const string  Select_Icon = "icon_061";
	private const string  Invite_Icon = "icon_074";

	[SerializeField]
	private UIAtlas m_shareUIAtlas;
	/// <summary>
	/// Looked up lazily in CacheAtlas; ClickSelect disables it so a chosen guild member's button
	/// takes no further clicks.
	/// </summary>
	private BoxCollider m_buttonCollider;

	[SerializeField]
	private UILabel m_lableNameLvl;
	[SerializeField]
	private UILabel m_lableZhanLi;
	[SerializeField]
	private UILabel m_lableHireMoney;
	[SerializeField]
	private GameObject m_button;
	[SerializeField]
	private GameObject m_jiang;
	[SerializeField]
	private GameObject m_templateSlot;
	[SerializeField]
	private UISprite m_selIcon;	
	

	/// <summary>
	/// ClickSelect tests these in this order and uses only the first one that is set.
	/// </summary>
	private IcRole m_pNowRole = null;
	private stGuildMecenary m_pNowMecenary = null;
	private stGuildMemberData m_pNowMemberData = null;
	
	/// <summary>
	/// Set only by an UpdateInfo call with a non-null source; ClickSelect does nothing while it is
	/// null.
	/// </summary>
	private IcServantSelect m_pSelect = null;

	
	/// <summary>
	/// Registers the serialized atlas with the UI data manager and caches the button collider once,
	/// so the collider is ready when ClickSelect disables it.
	/// </summary>
	private void CacheAtlas()
	{
		if (null != m_shareUIAtlas)
		{
			CGameWorld.GetUIDataManager().SetAtlas(m_shareUIAtlas);
		}
		
		if (null != m_button && null == m_buttonCollider)
		{
			m_buttonCollider = m_button.GetComponent<BoxCollider>();
		}
	}
	
	/// <summary>
	/// Write-only; the value is dropped when no icon sprite is assigned.
	/// </summary>
	private string SelIcon
	{
		set
		{
			if (null != m_selIcon)
			{
				m_selIcon.spriteName = value;
			}
		}
	}

	void Start()
	{
		UIEventListener.Get(m_button).onClick = ClickSelect;
	}

	/// <summary>
	/// Empties the three labels only; stored sources, the owner and the slot child stay as they
	/// are.
	/// </summary>
	void Clear()
	{
		m_lableNameLvl.text = string.Empty;
		m_lableZhanLi.text = string.Empty;
		m_lableHireMoney.text = string.Empty;
	}

	/// <summary>
	/// The role and mercenary paths clear the labels before notifying the owner; the member-data
	/// path keeps them but greys the button and disables its collider.
	/// </summary>
	void ClickSelect(GameObject go)
	{
		if (null == m_pSelect)
		{
			return;
		}
		
		if (null != m_pNowRole)
		{
			Clear();

	        m_pSelect.ClickServant(m_pNowRole);
		}
		else if (null != m_pNowMecenary)
		{
			Clear();

			m_pSelect.ClickYuanZhengMecenary(m_pNowMecenary);
		}
		else if (null != m_pNowMemberData)
		{
			m_pSelect.ClickGuildDuoChengServant(m_pNowMemberData);

			// 置灰
			CGameWorld.GetUIDataManager().SetSpritesAtlas(m_button, true);
			if (null != m_buttonCollider)
			{
				m_buttonCollider.enabled = false;
			}
		}

		// Runs whenever an owner is set, whichever branch ran.
		if (null != IcNewGuideManagerUI.Instance)
		{
			IcNewGuideManagerUI.Instance.HandleGuild ();
		}
	}
	
	/// <summary>
	/// Clear and the icon change happen before the null check, so a null role blanks the labels but
	/// keeps any earlier owner and source.
	/// </summary>
	public void UpdateInfo(IcServantSelect pSelect, IcRole pRole)
	{
		Clear();
		SelIcon = Select_Icon;

		if (null == pRole)
		{
			return ;
		}

		m_pSelect = pSelect;
		m_pNowRole = pRole;

		// For example, a level-12 role named Knight shows "Knight Lv.12".
		m_lableNameLvl.text = string.Format("{0} Lv.{1}", pRole.GetName(), pRole.GetAttr((int)IPD.LEVEL));
		m_lableZhanLi.text = pRole.GetZhanLi().ToString();

		// Removes the previous slot so that only one IcSlot child remains under m_jiang.
		CUtil.DeleteAllChildren(m_jiang);

		IcSlot slot = CUtil.AddChild(m_jiang, m_templateSlot).GetComponent<IcSlot>();
		if (null != slot)
		{
			slot.ServedObj = pRole;
			slot.ShowJiangHor(pRole.GetRoleInfo());
			slot.IsShowLvl = false;
			slot.IsEnable = false;
		}
	}

	public void UpdateInfo(IcServantSelect pSelect, stGuildMecenary pMecenary)
	{
		Clear();
		SelIcon = Select_Icon;

		if (null == pMecenary)
		{
			return ;
		}

		m_pSelect = pSelect;
		m_pNowMecenary = pMecenary;

		int lvl = pMecenary.m_pCre.GetAttr((int)IPD.LEVEL);
		m_lableNameLvl.text = string.Format("{0} Lv.{1}", pMecenary.m_pCre.GetName(), lvl);
		m_lableZhanLi.text = pMecenary.m_iZhanLi.ToString();

		// Compares the hire cost with the player's saved Tongban attribute; for example, a cost of
		// 500 with 300 saved wraps the number in NGUI red color tags, and any saved amount of 500
		// or more shows it green.
		int needMoney = pMecenary.GetGuYongMoney();
		if (CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Tongban) < needMoney)
		{
			m_lableHireMoney.text = string.Format(Language.Get("Text_NeedGlod") + "[ff0000]{0}[-]", needMoney);
		}
		else
		{
			m_lableHireMoney.text = string.Format(Language.Get("Text_NeedGlod") + "[00ff00]{0}[-]", needMoney);
		}

		CUtil.DeleteAllChildren(m_jiang);
		
		IcSlot slot = CUtil.AddChild(m_jiang, m_templateSlot).GetComponent<IcSlot>();
		if (null != slot)
		{
			slot.ServedObj = pMecenary.m_pCre;
			slot.ShowJiangHor(pMecenary.m_pCre.GetRoleInfo());
			slot.IsShowLvl = false;
			slot.IsEnable = false;
		}
	}

	/// <summary>
	/// Unlike the other overloads, it caches the atlas first and uses the invite icon; it also
	/// stops before drawing when no creature template exists for the member's type id.
	/// </summary>
	public void UpdateInfo(IcServantSelect pSelect, stGuildMemberData pRole)
	{
		CacheAtlas();
		Clear();
		SelIcon = Invite_Icon;

		if (null == pRole)
		{
			return;
		}
		
		m_pSelect = pSelect;
		m_pNowMemberData = pRole;
		
		IcRoleInfo tempNpc = CGameWorld.GetRoleManager().FindCreatureTP(pRole.m_iType);
		if (null == tempNpc)
		{
		    return ;
		}

		m_lableNameLvl.text = string.Format("{0} Lv.{1}", pRole.m_iName, pRole.m_iLevel);
		m_lableZhanLi.text = pRole.m_iZhanLi.ToString();
		
		CUtil.DeleteAllChildren(m_jiang);
		
		IcSlot slot = CUtil.AddChild(m_jiang, m_templateSlot).GetComponent<IcSlot>();
		if (null != slot)
		{
			// The slot shows the template found by type id, and unlike the other overloads it is
			// left enabled.
			slot.ServedObj = tempNpc;
			slot.ShowJiangHor(tempNpc);
			slot.IsShowLvl = false;
		}
	}
}
