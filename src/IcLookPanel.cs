/*
 * Shows another player's roster for viewing. On Start it fills the servant list from the world's
 * look-player data, passes the first role to the base single-argument SetClickEffect, and wires
 * slot selection and the close button. Choosing a creature slot resolves it to a role by type id
 * and goes through the SetClickEffect override, which records m_NowRole and refreshes the hero
 * card and four stat labels. Choosing any other slot object opens an equipment info popup for the
 * current role. Closing deletes the panel, clears the look-player data and reopens another window.
 */
using UnityEngine;



public class IcLookPanel : IcFightServantUI
{
	/// <summary>
	/// The role whose stats and equipment are shown; inside this class it changes only through
	/// UpdateRole with a non-null role, and OnClickItem does nothing while it is null.
	/// </summary>
	public IcRole m_NowRole;
	[SerializeField]
	private GameObject m_pCloseButton;
	[SerializeField]
	private IcHeroItemUi m_HeroItem;
	[SerializeField]
	private UILabel m_roleFight;
	[SerializeField]
	private UILabel m_roleAtt;
	[SerializeField]
	private UILabel m_roleDef;
	[SerializeField]
	private UILabel m_roleHp;
	[SerializeField]
	private GameObject m_templateItemInfo;
	[SerializeField]
	private GameObject m_ItemInfoObj;

	
	private void Start ()
	{
        IcLookPlayerData pLookPlayerData = CGameWorld.GetLookPlayerData();
        InitServantList(pLookPlayerData.GetPlayerList());
        SetClickEffect(pLookPlayerData.GetFirstRole());
        InitButtons();
	}
	
	void InitButtons()
	{
		IcCommonUIManager.Instance.OnSlotSelected += OnOperateSelectedSlot;
		// Assigning onClick, rather than adding to it, replaces any handler already set on this
		// listener.
		UIEventListener.Get(m_pCloseButton , - 1).onClick = TriggerMainButton;
	}

    void OnDestroy()
    {
        // Removes the handler added in InitButtons; otherwise the singleton manager would keep a
        // reference to this destroyed panel and call into it.
        IcCommonUIManager.Instance.OnSlotSelected -= OnOperateSelectedSlot;
    }

	void TriggerMainButton(GameObject go)
	{
		IcCommonUIManager.Instance.DeleteWindow("lookpanel");
        // Cleared after the window is deleted, so later lookups through GetFirstRole or FindRole
        // no longer see this player.
        CGameWorld.GetLookPlayerData().Clear();

        IcUIManager pUIManager = CGameWorld.GetUIManager();
        // Checked in priority order: guild panel, then sociality panel, then city chat. Only the
        // first one found is reopened with the game background set. The map window is the
        // fallback, and it gets no background call.
        if (pUIManager.IsHasWindow("myguildpanel"))
        {
            IcCommonUIManager.Instance.SetWindow("myguildpanel", true);
            IcCommonUIManager.Instance.SetGameBackground(1.0f, true);
        }
        else if (pUIManager.IsHasWindow("socialitypanel"))
        {
            IcCommonUIManager.Instance.SetWindow("socialitypanel", true);
            IcCommonUIManager.Instance.SetGameBackground(1.0f, true);
        }
        else if (pUIManager.IsHasWindow("citychat"))
        {
            IcCommonUIManager.Instance.SetWindow("citychat", true);
            IcCommonUIManager.Instance.SetGameBackground(1.0f, true);
        }
        else
        {
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        }
	}
	
	public void UpdateRole(IcRole pRole)
	{
		// A null role leaves the previous selection and all labels unchanged.
		if (null == pRole)
		{
			return;
		}
		
		m_NowRole = pRole;
		UpdateRoleInfo(m_NowRole);
		UpdateRoleAttrInfo();
	}
	
	public override void SetClickEffect(GameObject go,IcRole role)
	{
		// Base handling runs first, then the panel refresh; every selection path in this class,
		// creature slots included, ends here.
		base.SetClickEffect(go,role);
		UpdateRole(role);
	}
	
	private void UpdateRoleInfo(IcRole role)
	{
		if (m_HeroItem != null)
			m_HeroItem.UpdateRole(role, role == CGameWorld.GetLookPlayerData().GetFirstRole());
	}
	
	private void OnOperateSelectedSlot(GameObject go,object pObj)
	{
		if (null == pObj)
		{
			return;
		}
		
		// A creature whose type id has no matching role is ignored. Any other non-null object is
		// cast to CIsObject; a failed cast yields null, which OnClickItem then drops.
		if (pObj is CBaseCreature)
		{
			CBaseCreature dog = pObj as CBaseCreature;
			if (null != dog)
			{
				IcRole pRole = CGameWorld.GetLookPlayerData().FindRole(dog.GetTypeId());
				if (null != pRole)
				{
					SetClickEffect(go,pRole);
				}
			}
		}
		else 
		{
			OnClickItem(pObj as CIsObject);
		}

    }

    #region 属性
    /// <summary>
    /// Write-only setters that skip the write when the label is not assigned in the inspector.
    /// </summary>
    private string RoleFight
    {
        set
        {
            if (m_roleFight != null)
            {
                m_roleFight.text = value;
            }
        }
    }

    private string RoleAtt
    {
        set
        {
            if (m_roleAtt != null)
            {
                m_roleAtt.text = value;
            }
        }
    }

    private string RoleDef
    {
        set
        {
            if (m_roleDef != null)
            {
                m_roleDef.text = value;
            }
        }
    }

    private string RoleHp
    {
        set
        {
            if (m_roleHp != null)
            {
                m_roleHp.text = value;
            }
        }
    }
    #endregion

	private void UpdateRoleAttrInfo()
	{
		// With no current role nothing is written, so the labels keep their earlier values.
		if (m_NowRole != null)
		{
            RoleFight = m_NowRole.LookFightingCapacity.ToString();
            RoleAtt = (m_NowRole.GetAttr(20)).ToString();
            RoleDef = (m_NowRole.GetAttr(4)).ToString();
            RoleHp = (m_NowRole.GetAttr(1)).ToString();
		}
	}
	
	private void OnClickItem(CIsObject pObj)
	{
		if (null == pObj || null == m_NowRole || null == m_ItemInfoObj)
		{
			return;
		}
		// Only one info popup exists at a time: existing children of m_ItemInfoObj are removed
		// before the template is instantiated under it.
		CUtil.DeleteAllChildren(m_ItemInfoObj);
		IcEquipItemInfoUi equipItemInfo =
            CUtil.AddChild(m_ItemInfoObj, m_templateItemInfo).GetComponent<IcEquipItemInfoUi>();
		if (equipItemInfo != null)
		{
			equipItemInfo.InitData(pObj, m_NowRole, true);
		}
	}
}
