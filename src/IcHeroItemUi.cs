/*
 * Shows one role's equipment slots or gem slots, switches between the two views, and handles
 * putting items on and taking them off. UpdateRole must run first. It stores the role in
 * m_pNowRole, which ShowRoleItem, ShowRoleGemItem, OnUse and the extra-effect panel all read. The
 * slot lists and OnUse return early while that field is null. The nine slot widgets of each view
 * are created the first time they are needed, kept in fixed arrays and refilled on every later
 * refresh.
 */
using UnityEngine;
using System;

/// <summary>
/// 装备界面
/// </summary>
public class IcHeroItemUi : MonoBehaviour
{
    [SerializeField]
    GameObject m_templateSlot;
    [SerializeField]
    GameObject m_Items;
    [SerializeField]
    UILabel m_servantName;		      // 名字
	[SerializeField]
	UILabel m_servantLevel;		      // 等级

    [SerializeField]
    GameObject m_templateGemSlot;
    [SerializeField]
    GameObject m_GemParent;

    [SerializeField]
    GameObject m_extraAddbtn;

    //当前被显示的 英雄 宠物
    IcRole m_pNowRole;

    private int showState = 0;

    /// <summary>
    /// 额外宝石属性面板
    /// </summary>
    [SerializeField]
    IcGemExtraAward[] m_gemextra;

    [SerializeField]
    GameObject m_extraAttrPanel;    //额外宝石效果面板

    /// <summary>
    /// The gem view, the extra-effect panel and its button all start hidden, so the equipment view
    /// shows first. Clicking anywhere on the open panel closes it again.
    /// </summary>
    private void Start()
    {
        if (m_GemParent != null)
        {
            m_GemParent.SetActive(false);
        }
        if (m_extraAttrPanel != null)
        { 
            m_extraAttrPanel.SetActive(false);
        }
        if(m_extraAddbtn != null)
        {
            UIEventListener.Get(m_extraAddbtn).onClick += showExtraPanel;
        }
        if(m_extraAttrPanel != null)
        {
            UIEventListener.Get(m_extraAttrPanel).onClick += hideExtraPanel;
        }
        if(m_extraAddbtn!=null)
        {
            m_extraAddbtn.SetActive(false);
        }
    }


    /// <summary>
    /// 展示额外宝石效果面板
    /// </summary>
    void showExtraPanel(GameObject go)
    {
        m_extraAttrPanel.SetActive(true);
        // An entry counts as reached when its neeedlvl is at or below this average gem level of
        // the shown role.
        int roleLevel = m_pNowRole.getGemAverageLevel();
        int index = 0;
        // Entries fill the widgets in the order the dictionary enumerates them. Entries beyond
        // m_gemextra.Length are skipped, so 5 entries and 3 widgets show only the first 3.
        foreach (var item in CGameWorld.GetItemManager().m_GemExtraAttrDic.Values)
        {
            if (m_gemextra.Length > index)
            {
                var gem = m_gemextra[index];
                gem.showInfo(item, item.neeedlvl <= roleLevel);
                index++;
            }
        }
        // Widgets left without an entry are hidden. With 2 entries and 4 widgets, widgets 2 and 3
        // are switched off.
        for (int i = index; i < (m_gemextra.Length); i++)
        {
            var gem = m_gemextra[i];
            gem.gameObject.SetActive(false);
        }
    }
    void hideExtraPanel(GameObject go)
    {
        m_extraAttrPanel.SetActive(false);
    }

    //更新宝石界面
    public void updateGemView()
    {
        this.ShowRoleGemItem();
    }
    /// <summary>
    /// 基于指定角色建立物体显示模型
    /// </summary>
    public void UpdateRole(IcRole pRole, bool bCopy)
    {
        if (null == pRole) 
            return;

        // The display model is created before the role is handed to the 3D view below.
        pRole.CreateShow(bCopy);

        //	设置3D显示角色
        IcModelView pModelView = GetComponentInChildren<IcModelView>();
        if (null != pModelView)
        {
            pModelView.role = pRole;
        }
        //设置名称
        m_pNowRole = pRole;
        if (null != m_servantName)
        {
             // The label reads "Lv.<attribute 22> <name>".
             m_servantName.text = string.Format("Lv.{0} {1}", pRole.GetAttr(22), pRole.GetName());
        }

        //m_pServantLevel 暂时没有使用 不要删除
        if (null != m_servantLevel)
            m_servantLevel.text = string.Empty;

        // A new role refreshes both lists, whichever view is active.
        ShowRoleItem();

        ShowRoleGemItem();
    }

    /// <summary>
    /// 切换显示装备和宝石
    /// </summary>
    public void OnShowEquipOrGem(bool showEquip)
    {
        // The equipment and gem views are mutually exclusive. The extra-effect button is only
        // visible together with the gem view.
        m_Items.SetActive(showEquip);
        if (m_GemParent != null)
        {
            m_GemParent.SetActive(!showEquip);
        }

        if(m_extraAddbtn!=null)
        {
            m_extraAddbtn.SetActive(!showEquip);
        }
    }

    //添加装备到界面面板
    IcSlot[] m_temporaryItems = new IcSlot[9];
    /// <summary>
    /// Refreshes the nine equipment slots from the role's equip box. Slot i always shows
    /// m_PetItem[i], and the widget for i is cached in m_temporaryItems[i].
    /// </summary>
    public void ShowRoleItem()
    {
        if (null == m_pNowRole || null == m_Items || null == m_templateSlot)  
            return; 

        GameObject slotObj = null;
        IcSlot oSolt = null; 

        CIsObject roleEquip = null;
        for (int i = 0; i < 9; ++i)
        {
            oSolt = m_temporaryItems[i];
            if (null == oSolt)
            {
                slotObj = CUtil.AddChild(m_Items, m_templateSlot);
                if (i < 8)
                {
                    // Slots 0–7 form two columns 245 apart, with rows stepping 115 down. Slot 5
                    // gives 5%2=1 and 5/2=2, so it sits at (245, -230).
                    slotObj.transform.localPosition = new Vector3((int)(i % 2) * 245, (int)(i / 2) * -115, 0);
                }
                else
                {
                    // For slot 8, (8-1)/2 = 3 gives y -345, the same row as slots 6 and 7, placed
                    // at x 120 between the two columns.
                    slotObj.transform.localPosition = new Vector3(120, (int)((i - 1) / 2) * -115, 0);
                }
                oSolt = slotObj.GetComponent<IcSlot>();
                m_temporaryItems[i] = oSolt;
            }
            if (null != oSolt)
            {
                roleEquip = m_pNowRole.GetEquipBox().m_PetItem[i];
                if (null != roleEquip)
                {
                        // Index is only set for an occupied part. An empty part shows the
                        // localized name EquipPart_<i> and has ServedObj cleared.
                        oSolt.ServedObj = roleEquip;
                        if (roleEquip != null)
                            oSolt.Index = i;
                }
                else
                {
                    //static: 显示为部位信息
                    oSolt.staticLable = Language.Get(string.Format("EquipPart_{0}", i));
                    oSolt.ServedObj = null;
                }
            }
        }
    }

    IcGemSlot[] m_temporaryGemItems = new IcGemSlot[9];
    /// <summary>
    /// Refreshes the nine gem slots using the same cached-widget and layout scheme, but under
    /// m_GemParent.
    /// </summary>
    public void ShowRoleGemItem()
    {
        if (null == m_pNowRole || null == m_Items || null == m_templateSlot || null == m_GemParent)
            return;

        GameObject slotObj = null;
        IcGemSlot oSolt = null;

        for (int i = 0; i < 9; ++i)
        {
            oSolt = m_temporaryGemItems[i];
            if (null == oSolt)
            {
                slotObj = CUtil.AddChild(m_GemParent, m_templateGemSlot);
                if (i < 8)
                {
                    slotObj.transform.localPosition = new Vector3((int)(i % 2) * 245, (int)(i / 2) * -115, 0);
                }
                else
                {
                    slotObj.transform.localPosition = new Vector3(120, (int)((i - 1) / 2) * -115, 0);
                }
                oSolt = slotObj.GetComponent<IcGemSlot>();
                m_temporaryGemItems[i] = oSolt;
            }
            if (null != oSolt)
            {
                // Slot number i is cast to EEquipPart, so gem slot i shows the part whose numeric
                // value is i.
                EquipPartGemInfo roleEquip = m_pNowRole.gemInfo[(EEquipPart)i];
                oSolt.setGemInfo(roleEquip);
            }
        }
    }
    //卸装备和穿装备
    public void OnUse(CIsObject pObject)
    {
        // A non-negative part from GetItemUsePort takes the object off that part. A negative value
        // puts it on.
        if (null == pObject || null == m_pNowRole)
            return;

        EEquipPart eEquipPart = m_pNowRole.GetItemUsePort(pObject);
        if ((int)eEquipPart >= 0)  //卸装备
        {
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("takeoff"));
            // The call is made with true first, and with false only if that first call returned
            // true. GoOnOnGivePetItem follows the same two-step order.
            if (m_pNowRole.GetPetItem(eEquipPart, true))
            {
                m_pNowRole.GetPetItem(eEquipPart, false);
            }
        }
        else
        {
            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("puton"));
            // Pet eggs first ask for confirmation. On OK the message box calls GoOnOnGivePetItem
            // with pObject as its only argument.
            if (pObject.QueryItem().m_eType != EIsType.EIS_PET_EGG)
            {
                GoOnOnGivePetItem(pObject);
            }
            else
            {
                IcMessageBox.ShowMessage(string.Format(Language.Get("FormatPetEggAsk"), pObject.QualityName, m_pNowRole.QualityName),
                    Language.Get("OK"), Language.Get("Cancel"),
                    GoOnOnGivePetItem, null, new object[] { pObject });
            }
        }
    }

    /// <summary>
    /// Receives the item either directly or from the message box, as arg[0]. It resets the main
    /// role's GivePetItemNum to 0 before the two-step GivePetItem call.
    /// </summary>
    void GoOnOnGivePetItem( params object[] arg)
    {
        if (null == arg[0]) 
            return;

        CIsObject pObject = arg[0]as CIsObject;
        CGameWorld.MainRole().GivePetItemNum = 0;
        if (m_pNowRole.GivePetItem(pObject, true))
        {
            m_pNowRole.GivePetItem(pObject, false);
        }
    }
}
