/*
 * Drives a panel that previews raising a role's QUALITY by one step, sends that request, and plays
 * the success effects when the server replies. SetRole is the entry point. It registers the atlas,
 * then SetRoleAttr fills the before and after attribute columns, the m_addAttrs gains and m_iFull.
 * SetRoleBaseInfo then refreshes the model, the stars and the material slot, and sets m_matItem,
 * m_pAdvanceInfo and the needed and held counts. TriggerJinjieButton reads all of that state
 * before sending. JinJieReturn writes the new quality, starts SetAnimationEffect with a copy of
 * the gains, and calls SetRole again to show the next step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class IcAttributeJinjieUI : MonoBehaviour
{
    /// <summary>
    /// Each value is both an index into m_allButtons and the index OnTriggerButton receives; BT_Max
    /// is the button count.
    /// </summary>
    private enum Button_Type
    {
        BT_Jinjie = 0,
        BT_Close,
        BT_Max
    }
    /// <summary>
    /// Two, the array length and the loop bound used by InitButtons and OnDestroy.
    /// </summary>
    private const int MAX_BUTTON_NUM = (int)Button_Type.BT_Max;
    private const int MAX_STAR_NUM = 5;

    [SerializeField]
    private UIAtlas m_shareUIAtlas = null;

    [SerializeField]
    private GameObject m_materialDefaultParent = null;
    [SerializeField]
    private GameObject m_materialDefaultPrefab = null;

    /// <summary>
    /// UIButton数组,目前就2按钮.
    /// </summary>
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
    /// <summary>
    /// 进阶Before->After,基础属性显示Label
    /// </summary>
    [SerializeField]
    private UILabel[] m_beforAttrLable = new UILabel[4];
    [SerializeField]
    private UILabel[] m_afterAttrLabl = new UILabel[4];
    /// <summary>
    /// Gain of each of the four shown attributes if quality rises one step; SetRoleAttr writes 0
    /// where there is no gain or the role is full.
    /// </summary>
    private int[] m_addAttrs = new int[4];

    /// <summary>
    /// IcRole.
    /// </summary>
    private IcRole m_selRole = null;

    #region 选中角色显示
    [SerializeField]
    private UILabel m_bJinjieName = null;
    [SerializeField]
    private UILabel m_aJinjieName = null;
    /// <summary>
    /// True once QUALITY reaches 50, the cap also used by GetNeedMatNum; TriggerJinjieButton and
    /// SetIsCanClick refuse while it is set.
    /// </summary>
    private bool m_iFull = false;
    /// <summary>
    /// Pixel distance between star centres in SetRoleStar.
    /// </summary>
    private int star_space = 30;           //星级图标间隔宽度
    [SerializeField]
    private UISprite[] m_roleStars = new UISprite[MAX_STAR_NUM];
    /// <summary>
    /// Set only through GetNeedMatNum's out parameter; while null the button handler does nothing.
    /// </summary>
    private CIsItem m_matItem = null;
    /// <summary>
    /// Needed and held counts, compared in TriggerJinjieButton and shown as "held/needed".
    /// </summary>
    private int m_matNeedNum = 0;
    private int m_matHaveNum = 0;
    [SerializeField]
    private UILabel m_jinJieFullLabel = null;
    #endregion

    #region Modleview 模型展示
    [SerializeField]
    private IcModelView m_modeView = null;
    /// <summary>
    /// Type id of the model on display; starts at 0, so the first role with a non-zero type builds
    /// a model.
    /// </summary>
    private int m_roleTypeId = 0;
    #endregion

    #region 升阶材料
    [SerializeField]
    private UILabel m_matNum = null;
    [SerializeField]
    private UISlider m_matSlider = null;
    [SerializeField]
    private GameObject m_slotParent = null;
    [SerializeField]
    private GameObject m_slotPrefab = null;
    #endregion

    #region 进阶动画效果
    /// <summary>
    /// Quality-step record for the role's current QUALITY, looked up in GetNeedMatNum; its
    /// m_iOpenLvl is the level gate for the button.
    /// </summary>
    private stQualityLvlInfo m_pAdvanceInfo = null;
    [SerializeField]
    private GameObject m_leftPart = null;
    [SerializeField]
    private GameObject m_rightPart = null;
    [SerializeField]
    private GameObject m_downPart = null;
    /// <summary>
    /// Slide time in seconds for the three panels; the skill card uses twice this.
    /// </summary>
    private float m_durTime = 0.2f;
    [SerializeField]
    private UISprite m_jinjieSuccess = null;
    [SerializeField]
    private GameObject m_yanhua = null;
    /// <summary>
    /// Holds the spawned instance so the next animation can destroy it before making a new one.
    /// </summary>
    private GameObject m_yanhuaClone = null;
    [SerializeField]
    private IcGetSkillEffectUI skillEffectUI = null;
    #endregion

    /// <summary>
    /// Runs first in SetRole, and only when an atlas is assigned in the inspector.
    /// </summary>
    void CacheAtlas()
    {
        if (m_shareUIAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_shareUIAtlas);
        }
    }

    void Start()
    {
        InitButtons();
    }
    /// <summary>
    /// Each non-null button is registered with its own index, so one handler serves both; OnDestroy
    /// removes the same handlers.
    /// </summary>
    void InitButtons()
    {
        for( int iButton = 0; iButton < MAX_BUTTON_NUM;iButton++)
        {
            if(m_allButtons[iButton] != null )
            {
                UIEventListener.Get(m_allButtons[iButton], iButton).onClickIndex += OnTriggerButton;
            }
        }
    }
    void OnDestroy()
    {
        for (int iButton = 0; iButton < MAX_BUTTON_NUM; iButton++)
        {
            if (m_allButtons[iButton] != null)
            {
                UIEventListener.Get(m_allButtons[iButton], iButton).onClickIndex -= OnTriggerButton;
            }
        }
        // After unhooking, asks the attribute panel to redraw its player info so it shows any
        // quality change made here.
        if(IcCommonUIManager.Instance.AttributePanelManage != null )
            IcCommonUIManager.Instance.AttributePanelManage.RefreshPlayerInfo(); 
    }
    void OnTriggerButton(GameObject go, int index)
    {
        // Index 0 sends the request; any other index, BT_Close included, destroys the whole panel.
        Button_Type eType = (Button_Type)index;
        switch (eType)
        {
            case Button_Type.BT_Jinjie:
                {
                    TriggerJinjieButton();
                }
                break;
            default:
                {
                    CUtil.Destroy(gameObject);
                }
                break;
        }
    }
    #region 触发按钮事件
    /// <summary>
    /// The guards run in order: click lock, no role, no material or step data, level gate, star
    /// cap, full, and then material count. The request is sent only if every guard passes.
    /// </summary>
    void TriggerJinjieButton()
    {
        if (!CGameWorld.CanClick)
            return;
        if (m_selRole == null )
            return;
        if (m_matItem == null || m_pAdvanceInfo == null)
            return;

        int iQuality = m_selRole.GetAttr((int)IPD.QUALITY);
        // The message gets the next quality (current + 1) and the required level.
        if (m_selRole.GetAttr((int)IPD.LEVEL) < m_pAdvanceInfo.m_iOpenLvl)
        {
            //需要英雄等级[]
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNeedHeroHave"), iQuality + 1, m_pAdvanceInfo.m_iOpenLvl));
            return;
        }

        // POWER caps QUALITY at (POWER + 1) * 10. With POWER 1, quality 19 may still rise, but at
        // 20 the player is told star 2 is needed.
        int iStar = m_selRole.GetAttr((int)IPD.POWER);
        if (m_selRole.GetAttr((int)IPD.QUALITY) >= (iStar + 1) * 10)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNeedStarHave"), iStar + 1));//需要新的星格
            return;
        }

        if (m_iFull)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
            return;
        }

        // When short of material, a material panel for the item opens if the item has
        // default-material data (m_iId > 0); otherwise an item error is shown. Nothing is sent in
        // either case.
        bool bCanJinjie = m_matHaveNum >= m_matNeedNum ? true : false;
        if (!bCanJinjie)
        {
            int itemId = m_matItem.m_iItemID;
            stMaterialDefault materialInfoDefault = CGameWorld.GetItemManager().GetMaterialDefault(itemId);
            if (materialInfoDefault.m_iId > 0)
            {
                if (m_materialDefaultParent != null && m_materialDefaultPrefab != null)
                {
                    GameObject obj = CUtil.AddChild(m_materialDefaultParent, m_materialDefaultPrefab);
                    IcMaterialDefaultUI script = obj.GetComponent<IcMaterialDefaultUI>();
                    if (script != null)
                    {
                        script.SetMaterialDeafault(itemId, "attributepanel");
                    }
                }
            }
            else
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
            }

            return;
        }
        // The server's answer comes back through JinJieReturn.
        CGameWorld.GetRoleManager().SendHeroLvlQuality(m_selRole);
        //新手引导
        if(IcNewGuideManagerUI.Instance!=null)
            IcNewGuideManagerUI.Instance.HandleGuild();
    }
    #endregion

    /// <summary>
    /// 设置英雄进阶的显示
    /// </summary>
    /// <param name="role"></param>
    public void SetRole(IcRole role)
    {
        CacheAtlas();
        // The field is assigned even when null, so later guards in the other methods see null and
        // stop.
        m_selRole = role;
        if (role == null)
            return;
        SetRoleAttr();
        SetRoleBaseInfo();
    }
    /// <summary>
    /// 更改Quality显示名称.
    /// </summary>
    string BJinJieName
    {
        set
        {
            if (m_bJinjieName != null)
            {
                m_bJinjieName.text = value;
            }
        }
    }
    string AJinJieName
    {
        set
        {
            if (m_aJinjieName != null)
            {
                m_aJinjieName.text = value;
            }
        }
    }

    /// <summary>
    /// 设置角色当前属性显示.
    /// </summary>
    void SetRoleAttr()
    {
        if (m_selRole == null)
            return;
        int iQuality = m_selRole.GetAttr((int)IPD.QUALITY);
        m_iFull = true;
        // Quality 50 or more counts as full; anything lower leaves the button possibly usable.
        if (iQuality < 50)
        {
            m_iFull = false;
        }
        // At quality 0 only the quality name shows; above 0, GetShowQuality is appended after a
        // plus sign.
        if (iQuality > 0)
        {
            BJinJieName = string.Format("{0} +{1}",m_selRole.QualityName , m_selRole.GetShowQuality() );
        }
        else
        {
            BJinJieName = m_selRole.QualityName;                
        }

        //星级是否满
        bool bStarFull = iQuality < ((m_selRole.GetAttr((int)IPD.POWER) + 1)  * 10)? true : false;

        int iCountIndex = -1, iHaveAttr = 0;
        // g_iCountAttrIndex maps the four label slots to attribute ids; the before column shows
        // the role's current valid values.
        for (int iIndex = 0; iIndex < 4; iIndex++)
        {
            iCountIndex = CRoleDefine.g_iCountAttrIndex[iIndex];
            iHaveAttr = m_selRole.GetValidAttr(iCountIndex);
            m_beforAttrLable[iIndex].text = (iHaveAttr).ToString();
        }
        if (!m_iFull)
        {
            // The preview is built on a temporary creature made from the role info with the role's
            // attributes copied. QUALITY is raised by one only when the star cap allows, and then
            // CountAttr runs, so at the cap the after column matches the before column.
            CBaseCreature pInfo = new CBaseCreature();
            pInfo.Init( m_selRole.GetRoleInfo());
            pInfo.CopyAttr(m_selRole);
            if (bStarFull)
            {
                pInfo.SetAttr((int)IPD.QUALITY, iQuality + 1);
            }
            pInfo.CountAttr();
            AJinJieName = string.Format("{0} +{1}", m_selRole.QualityName, pInfo.GetShowQuality());
            int iCompAttr = 0;//比较后较高属性值
            for (int iIndex = 0; iIndex < 4; iIndex++)
            {
                iCountIndex = CRoleDefine.g_iCountAttrIndex[iIndex];
                iHaveAttr = m_selRole.GetValidAttr(iCountIndex);
                iCompAttr = pInfo.GetValidAttr(iCountIndex);
                // Only increases are shown as gains. With current 120 and preview 135, the label
                // reads 135 and the gain is 15; a lower or equal preview keeps the current value
                // and a gain of 0.
                if (iCompAttr > iHaveAttr)
                {
                    m_addAttrs[iIndex] = iCompAttr - iHaveAttr;
                    m_afterAttrLabl[iIndex].text = iCompAttr.ToString();
                }
                else
                {
                    m_addAttrs[iIndex] = 0;
                    m_afterAttrLabl[iIndex].text = iHaveAttr.ToString();
                }
            }
            pInfo = null;
        }
        else
        {
            // When full, the after column and after name copy the before side and every gain is
            // zeroed.
            for (int iIndex = 0; iIndex < 4; iIndex++)
            {
                m_addAttrs[iIndex] = 0;
                m_afterAttrLabl[iIndex].text = m_beforAttrLable[iIndex].text;
            }
            if (m_bJinjieName != null)
                AJinJieName = m_bJinjieName.text;
        }       
        SetIsCanClick(bStarFull);
    }

    /// <summary>
    /// 设置是否可点击.
    /// </summary>
    /// <param name="bCanClick"></param>
    void SetIsCanClick(bool bCanClick)
    {
        if (m_allButtons[0] != null)
        {
            // The button gets the greyed atlas (true), its collider is disabled, and the hint
            // label is filled when the role is full or the star cap is reached. Otherwise the
            // button is restored and the hint cleared.
            if (m_iFull || !bCanClick)
            {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[0], true);
                m_allButtons[0].GetComponent<BoxCollider>().enabled = false;
                m_jinJieFullLabel.text = Language.Get("Text_AfterShengXingCanJinJie");
            }
            else
            {
                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_allButtons[0], false);
                m_allButtons[0].GetComponent<BoxCollider>().enabled = true;
                m_jinJieFullLabel.text = string.Empty;
            }
        }
    }

    /// <summary>
    ///  设置模型/升星/升阶需要材料
    /// </summary>
    void SetRoleBaseInfo()
    {
        SetRoleModeView(m_selRole);
        SetRoleStar();
        SetRoleJinjieMat();
    }

    /// <summary>
    /// 设置角色模型.
    /// </summary>
    /// <param name="pRole"></param>
    void SetRoleModeView(IcRole pRole)
    {
        if (m_modeView != null && pRole != null)
        {
            // When the type id is unchanged the model is kept, so the refresh after JinJieReturn
            // does not rebuild it during the success animation.
            if(m_roleTypeId == pRole.GetTypeId())
                return;
            m_roleTypeId = pRole.GetTypeId();
            pRole.DestroyShow();
            // The flag passed is whether this role is the current fight role.
            pRole.CreateShow(pRole == CGameWorld.FightRole());
            m_modeView.role = pRole;
            m_modeView.RefreshView();
        }
    }

    /// <summary>
    /// 设置下阶显示的星数.
    /// </summary>
    void SetRoleStar()
    {
        if (m_selRole == null)
            return;
        // POWER + 1 stars are centred on x = 0. Three stars (odd, mid 1) sit at -30, 0 and 30;
        // four stars (even, mid 2) sit at -45, -15, 15 and 45. The loop stops at the first
        // unassigned sprite, and more than five stars still show five.
        int iNeedNum = m_selRole.GetAttr((int)IPD.POWER) + 1;
        for (int iIndex = 0; iIndex < MAX_STAR_NUM; iIndex++)
        {
            if (m_roleStars[iIndex] == null)
                break;
            if (iIndex >= iNeedNum )
            {
                m_roleStars[iIndex].enabled = false;
            }
            else
            {
                m_roleStars[iIndex].enabled = true;
                if (iNeedNum % 2 != 0)
                {
                    int iMidValue = iNeedNum / 2;
                    m_roleStars[iIndex].cachedTransform.localPosition = new Vector3((iIndex - iMidValue) * star_space, 0, 0);
                }
                else
                {
                    int iMidValue = iNeedNum / 2;
                    m_roleStars[iIndex].cachedTransform.localPosition = new Vector3((iIndex - iMidValue + 0.5f) * star_space, 0, 0);
                }
            }
        }        
    }

    /// <summary>
    /// 材料数目.
    /// </summary>
    string MatNum
    {
        set 
        {
            if (m_matNum != null)
            {
                m_matNum.text = value;
            }
        }
    }
    /// <summary>
    /// 材料比例Slider值.
    /// </summary>
    float MatSlider
    {
        set
        {
            if (m_matSlider != null)
            {
                m_matSlider.sliderValue = value;
            }
        }
    }
    /// <summary>
    /// 设置角色升阶材料.
    /// </summary>
    void SetRoleJinjieMat()
    {
        if (m_selRole == null)
            return;       
        if(m_slotParent == null || m_slotPrefab == null )
            return ;
        // Old slots are removed before the early returns below, so a full role is left with an
        // empty slot area.
        CUtil.DeleteAllChildren(m_slotParent);
         // This call also refreshes m_matItem and m_pAdvanceInfo. A negative result means there is
         // no further step or no usable cost, and the held count and labels are then not updated.
         m_matNeedNum = GetNeedMatNum(out m_matItem);
        if (m_matNeedNum < 0 || m_matItem == null)
            return;
        // Debris types are counted by the debris manager; anything else is counted in the main
        // role's backpack.
        if (m_matItem.m_eType == EIsType.EIS_ITEM_DEBRIS || m_matItem.m_eType == EIsType.EIS_SEVANT_DEBRIS)
        {
            m_matHaveNum = CGameWorld.GetDebrisManage().GetDebrisCount(m_matItem.m_iItemID);
        }
        else
        {
            m_matHaveNum = CGameWorld.MainRole().GetBackPack().Count(m_matItem.m_iItemID);
        }
        GameObject slotObj = CUtil.AddChild(m_slotParent, m_slotPrefab);
        slotObj.transform.localPosition = new Vector3(-210, -240, 0);
        IcSlot slotScript = slotObj.GetComponent<IcSlot>();
        if (slotScript != null)
        {
            slotScript.ServedObj = m_matItem;
            slotScript.Name = m_matItem.QualityName;
        }
        MatNum = string.Format("{0}/{1}", m_matHaveNum, m_matNeedNum);
        // The slider gets held divided by needed, e.g. 3 of 10 gives 0.3; holding more than needed
        // gives a value above 1.
        if (m_matNeedNum > 0)
        {
            MatSlider = (float)m_matHaveNum / (float)m_matNeedNum;
        }
    }
    /// <summary>
    /// 根据角色,获取升阶需要材料或碎片.
    /// </summary>
    /// <param name="item"></param>
    /// <returns>如果满阶,则返回-1</returns>
    int GetNeedMatNum(out CIsItem item)
    {
        item = null;
        if (m_selRole == null)
            return -1;
        
        int iRoleTypeId = m_selRole.GetTypeId();
        int iRoleQuality = m_selRole.GetAttr((int)IPD.QUALITY);
        // Quality 50 is the top, so no material is asked for.
        if (iRoleQuality >= 50)
            return -1;
        m_pAdvanceInfo = CGameWorld.GetRoleManager().GetQualityLvl(iRoleQuality); 
        if (m_pAdvanceInfo == null)
        {
            IcLog.LogError(string.Format("Can't Find RoleQuality Info, iTypeId={0},iQuailty={1}",iRoleTypeId,iRoleQuality) );
            return -1;
        }
        // Two cost slots are checked in order. The first with an id and a count of at least 1
        // whose item resolves in the item manager wins, and -1 is returned if neither does.
        for (int iIndex = 0; iIndex < 2; iIndex++)
        {
            if (m_pAdvanceInfo.m_iItemId[iIndex] < 1 || m_pAdvanceInfo.m_iItemNum[iIndex] < 1)
                continue;
            CIsItem pItem = CGameWorld.GetItemManager().Search(m_pAdvanceInfo.m_iItemId[iIndex]);
            if (pItem == null)
                continue;
            item = pItem;
            return m_pAdvanceInfo.m_iItemNum[iIndex];
        }
        return -1;
    }

    #region 进阶返回处理.
    /// <summary>
    /// 服务器返回协议.
    /// 播放进阶动画.
    /// 刷新进阶显示.
    /// </summary>
    public void JinJieReturn(CG_CmdPacket pPacket)
    {
        if (m_selRole == null)
            return;
        // The reads must follow the packet layout: an sbyte result, then on success an int role
        // data id, an sbyte new quality and a short skill id.
        EToClientMsg iMsg = (EToClientMsg)pPacket.ReadSByte();
        if (iMsg == EToClientMsg.Msg_None)
        {
            int iRoleId = pPacket.ReadInt();
            if (iRoleId != m_selRole.m_iDataId)
                return;
            // For a role attached to a hoster through a help slot, it is detached before QUALITY
            // and CountAttr change and reattached afterwards, so the attach runs with the
            // recounted values.
            if (m_selRole.m_pHoster != null && m_selRole.m_iHelpIndex >= 0)
            {
                m_selRole.m_pHoster.AttachOrDetachServant(false, m_selRole);

                m_selRole.SetAttr((int)IPD.QUALITY, pPacket.ReadSByte());
                m_selRole.CountAttr();
                
                m_selRole.m_pHoster.AttachOrDetachServant(true, m_selRole);
            }
            else
            {
                m_selRole.SetAttr((int)IPD.QUALITY, pPacket.ReadSByte());
                m_selRole.CountAttr();
            }

            int iOpenSkillId = pPacket.ReadShort();
            // The coroutine runs until its first wait, and then SetRole refreshes the panel for
            // the next tier; the tips show the gains of this advance, kept before SetRole.
            StartCoroutine(SetAnimationEffect(iOpenSkillId, (int[])m_addAttrs.Clone()));
            //进阶成功动画.
            //进阶属性变化动画.
            SetRole(m_selRole);
        }
        else
        {
            // Any non-None result code is shown to the player and the panel is left unchanged.
            Language.ShowToClientMsg(iMsg);
        }
    }
    /// <summary>
    /// 设置超级赞,是否显示.
    /// </summary>
    bool JinJieSuccess
    {
        set
        {
            if (m_jinjieSuccess != null)
            {
                m_jinjieSuccess.enabled = value;
            }
        }
    }
    /// <summary>
    /// 设置动画的效果.
    /// </summary>
    /// <returns></returns>
    IEnumerator SetAnimationEffect(int iOpenSkillId, int[] addAttrs)
    {
        // Without all three parts the coroutine ends at once, so no success sprite, gain text or
        // firework appears.
        if (m_leftPart == null || m_rightPart == null || m_downPart == null)
            yield break;
        // The left and right parts slide out to ±630 and the bottom part to -130. After the slide
        // the success sprite, the gain text, a fresh firework at (-200, 0) and the atk0 model
        // animation follow.
        iTween.MoveTo(m_leftPart, iTween.Hash("x", -630, "time", m_durTime, "islocal", true));
        iTween.MoveTo(m_rightPart, iTween.Hash("x", 630, "time", m_durTime, "islocal", true));
        iTween.MoveTo(m_downPart, iTween.Hash("y", -130, "time", m_durTime, "islocal", true));
        yield return new WaitForSeconds(m_durTime);
        JinJieSuccess = true;
        SetAttrEffect(addAttrs);
        if(m_yanhuaClone != null )  //先进行清理,免得有多个烟花存在.
            CUtil.Destroy(m_yanhuaClone);
        if (m_yanhua != null)
        {
            m_yanhuaClone = CUtil.AddChild(gameObject, m_yanhua);
            m_yanhuaClone.transform.localPosition = new Vector3(-200, 0, 0);
        }

        eAnimatorState eState = eAnimatorState.atk0;
        if (m_modeView != null)
            m_modeView.PlayAnimation(eState);

        // When the reply names a known skill, the skill card slides in and the panels stay out
        // with the success sprite shown; only SetSkillAnimation(false) moves them back.
        CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(iOpenSkillId);
        if (pSkill != null)
        {
            if(skillEffectUI != null )
                skillEffectUI.SetSkill(pSkill);
            StartCoroutine( SetSkillAnimation(true));
        }
        else 
        {
            // With no skill, the code waits the atk0 length plus one second, then hides the sprite
            // and slides the parts back to ±310 and 0.
            float timeLength = m_selRole.GetTimeSpan(eState);
            yield return new WaitForSeconds(timeLength + 1f);
            JinJieSuccess = false;
            iTween.MoveTo(m_leftPart,iTween.Hash("x", -310, "time",m_durTime, "islocal", true));
            iTween.MoveTo(m_rightPart,iTween.Hash("x", 310, "time", m_durTime, "islocal", true));
            iTween.MoveTo(m_downPart,iTween.Hash("y", 0, "time", m_durTime, "islocal", true));
        }
    }
    /// <summary>
    /// 技能动态效果.
    /// </summary>
    /// <param name="isStart"></param>
    /// <returns></returns>
    public IEnumerator SetSkillAnimation(bool isStart)
    {
        if (skillEffectUI == null)
            yield break;
        // True places the card at x = -750 and slides it to 0 over twice m_durTime. False slides
        // it out to 750, waits that long, then restores the panels the same way as the no-skill
        // branch.
        if (isStart)
        {
            skillEffectUI.cacheTransform.localPosition = new Vector3(-750, -230, 0);
            iTween.MoveTo(skillEffectUI.gameObject, iTween.Hash("x", 0, "time", m_durTime * 2, "islocal", true));

        }
        else
        {
            iTween.MoveTo(skillEffectUI.gameObject, iTween.Hash("x", 750, "time", m_durTime * 2, "islocal", true));

            yield return new WaitForSeconds(m_durTime * 2);
            JinJieSuccess = false;
            iTween.MoveTo(m_leftPart, iTween.Hash("x", -310, "time", m_durTime, "islocal", true));
            iTween.MoveTo(m_rightPart, iTween.Hash("x", 310, "time", m_durTime, "islocal", true));
            iTween.MoveTo(m_downPart, iTween.Hash("y", 0, "time", m_durTime, "islocal", true));
        }
    }

    /// <summary>
    /// 让属性增加的更动态化.
    /// </summary>
    void SetAttrEffect(int[] addAttrs)
    {
        int iAttrIndex = 0;
        List<string> effectStr = new List<string>();
        // Each positive gain becomes one green-tagged "name: +value" line; attributes with no gain
        // are left out, so the list may be empty.
        for (int iIndex = 0; iIndex < 4; iIndex++)
        {
            iAttrIndex = CRoleDefine.g_iCountAttrIndex[iIndex];
            if (addAttrs[iIndex] > 0)
            {
                effectStr.Add(string.Format("[00ff00]{0}: +{1}[-]", CRoleDefine.GetRoleAttrString(iAttrIndex), addAttrs[iIndex]));
            }
        }
        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(effectStr);
        }
    }
    #endregion
}
