/*
 * Runs the summon panel: IcZhaoHuanPanel lists one metier tab's servants, and IcZhaoHuanItem shows
 * and acts on one of them. UpdateInfo on the panel sorts owned and unowned roles into two lists
 * and lays each out as a two-column grid. It fills one item per role from m_templateServant. An
 * item shows the owned servant or a cached preview with debris progress and lights m_clickEffect
 * when a summon or star-up is possible. Clicking then sends that request; otherwise it opens the
 * attribute panel. AddStarReturn reads a star-up reply, records the attribute gains in m_addAttr,
 * shows them and rebuilds the current tab.
 */
using UnityEngine;
using System.Collections.Generic;
public class IcZhaoHuanItem : MonoBehaviour 
{
    [SerializeField]
    private GameObject m_slot;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private GameObject m_fightObj;
    [SerializeField]
    private UILabel m_fight;
    [SerializeField]
    private UISprite m_tiao;
    [SerializeField]
    private UILabel m_tiaoNum;
    [SerializeField]
    private GameObject m_clickEffect;
	/// <summary>
	/// Role shown by the item: the owned servant when one exists, otherwise m_pNowRoleCache.
	/// </summary>
	private CBaseCreature m_pNowRole = null;
    //自动刷新
    private IcRegulator m_regulator = null;
    [SerializeField]
    private UISprite m_tip;
    /// <summary>
    /// Owned servant of this type, or null; SetTip shows nothing while it is null.
    /// </summary>
    private IcRole m_existRole = null;
    private int m_iHavePoint = 0;
    private bool m_isSkillTip = false;
    private bool m_isAdvanveTip = false;
    /// <summary>
    /// One reusable creature per item, re-initialised for each unowned role instead of creating a
    /// new one.
    /// </summary>
    private CBaseCreature m_pNowRoleCache = new CBaseCreature();
    /// <summary>
    /// Resets item state so a reused item keeps no earlier role, effect or slot.
    /// </summary>
    private void Clear()
    {
        m_pNowRole = null;
        m_existRole = null;
		m_fightObj.SetActive(false);
        m_name.text = string.Empty;
        m_clickEffect.SetActive(false);
        CUtil.DeleteAllChildren(m_slot);
    }
	public void UpdateInfo(IcRoleInfo pCre)
    {
        Clear();
		if(pCre == null)
			return;
        m_existRole = CGameWorld.MainRole().FindServantByTypeId(pCre.GetTypeId());
        m_pNowRole = m_existRole;
        if (m_pNowRole == null)
        {
            // CountAttr runs after Init so the preview has computed attributes before it is
            // displayed.
            m_pNowRoleCache.Init(pCre);
            m_pNowRoleCache.CountAttr();
            m_pNowRole = m_pNowRoleCache;
        }
        IcSlot pSlot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
        if (null != pSlot)
        {
            pSlot.ServedObj = m_pNowRole;
            pSlot.SetRoleIconGry(true);
            // A negative m_iZhenIndex means the role is not in a formation slot; only those call
            // ShowJiangHor.
            if (m_pNowRole.m_iZhenIndex < 0)
            {
                pSlot.ShowJiangHor(m_pNowRole.GetRoleInfo());
            }
        }

        int iDebris = CGameWorld.GetDebrisManage().GetDebrisCount(m_pNowRole.GetNeedDebrisTypeId());
        // Unowned roles use this count; owned ones replace it below with
        // GetNeedDebrisNumByStar(true).
        int iNeedDebris = m_pNowRole.GetNeedDebrisNumByStar();
        int iShowQuality = m_pNowRole.GetShowQuality();
        if (iShowQuality > 0)
        {
            m_name.text = string.Format("{0}+{1}", m_pNowRole.GetName(), iShowQuality);
        }
        else
        {
            m_name.text = m_pNowRole.GetName();

        }
        // m_clickEffect doubles as the flag OnClick reads. Owned roles light it when
        // IsCanLvlUpStar is true, and unowned roles when debris covers the cost.
        if (m_existRole != null)
        {
            pSlot.SetRoleIconGry(false);
            m_fightObj.SetActive(true);
            m_fight.text = m_pNowRole.GetZhanLi().ToString();
            iNeedDebris = m_pNowRole.GetNeedDebrisNumByStar(true);

            if (m_existRole.IsCanLvlUpStar())
            {
                m_clickEffect.SetActive(true);
            }
        }
        else
        {
            if (iDebris >= iNeedDebris)
            {
                pSlot.SetRoleIconGry(false);
                m_clickEffect.SetActive(true);
            }
        }

        float fFillAmount = 1f;
        string szFill = Language.Get("TextFullStar");
        // Below ECS_SixMou stars the bar shows progress, e.g. 30 of 60 debris gives fill 0.5 and
        // "30/60"; from there on it is full and shows the count alone.
        if (m_pNowRole.GetAttr((int)(IPD.POWER)) < (int)ECreatureStar.ECS_SixMou)
        {
            fFillAmount = Mathf.Clamp01(iDebris / (float)iNeedDebris);
            szFill = string.Format("{0}/{1}", iDebris, iNeedDebris);
        }
        else
        {
            fFillAmount = 1f;
            szFill = string.Format(Language.Get("FormatDebris"), iDebris);
        }
        m_tiao.fillAmount = fFillAmount;
        m_tiaoNum.text = szFill;

        // Only the item for the fight role gets a function guide component, with key 1.
        bool bIsJue = m_pNowRole.GetTypeId() == CGameWorld.FightRole().GetTypeId();
        if (bIsJue)
        {
            IcFunctionGuideUI pUI = gameObject.AddComponent<IcFunctionGuideUI>();
            if (pUI != null)
            {
                pUI.m_type = EFunctionGuideType.EFT_JueSeRole;
                pUI.m_keyId = 1;
                pUI.Init();
            }
        }
    }

    void OnClick()
    {
        // During the new player guide, only the fight role's item reacts to clicks.
        if (IcNewGuideManagerUI.Instance.IsInNewGuild)
        {
            if (m_pNowRole != null
                && m_pNowRole.GetTypeId() != CGameWorld.FightRole().GetTypeId())
            {
                return;
            }
        }
        if (!CGameWorld.CanLongerClick)
        {
            return;
        }
        // A lit effect means an action is ready: summon if the type is not owned, else star-up.
        // The detail panel is not opened in that case.
        if (m_clickEffect.active)
        {
            if (CGameWorld.MainRole().FindServantByTypeId(m_pNowRole.GetTypeId()) == null)
            {
                SendZhaoHuanRole();
            }
            else
            {
                SendHeroLvlStar();
            }
            return;
        }
        // Otherwise the creature is handed to the attribute panel through UIDataManager and the
        // summon window is hidden.
        CGameWorld.GetUIDataManager().SelectCreature = m_pNowRole;
        IcCommonUIManager.Instance.SetWindow("zhaohuanpanel", false);
        IcCommonUIManager.Instance.ShowWindow("attributepanel", EWindowOpenType.EWT_None, false);

        if (m_pNowRole != null)
        {
            string szAudio = m_pNowRole.GetDialogAudio();
            // The string "0" is treated as having no dialog audio.
            if (szAudio != "0")
            {
                IcCommonUIManager.Instance.PlaySound(szAudio, 1, false, eAudioType.SoundEffect);
            }
        }
        if (IcNewGuideManagerUI.Instance != null)
        {
           IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }
    //招唤请人
    void SendZhaoHuanRole()
    {
        if(m_pNowRole == null)
            return;
        // Debris and ownership are checked again at send time, since they may have changed since
        // the item was drawn.
        int iDebris = CGameWorld.GetDebrisManage().GetDebrisCount(m_pNowRole.GetNeedDebrisTypeId());
        int iNeedDebris = m_pNowRole.GetNeedDebrisNumByStar();
        if (iDebris < iNeedDebris)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoDebris);
            return;
        }
        if (CGameWorld.MainRole().FindServantByTypeId(m_pNowRole.GetTypeId()) != null)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_HaveJiang);
            return;
        }
        // The type id is sent as a short, and the hero wait starts right after.
        CGameWorld.GetRoleManager().SendAddServant((short)m_pNowRole.GetTypeId());
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHero);
    }
    //英雄升级
    void SendHeroLvlStar()
    {
        if(m_pNowRole == null)
            return;
        CGameWorld.GetRoleManager().SendHeroLvlStar(m_pNowRole);
    }
    // Use this for initialization
    void Start()
    {
         // The tip is set once here and then refreshed by the regulator.
         m_regulator = new IcRegulator(0.1f);
         SetTip();
    }

    // Update is called once per frame
    void Update()
    {
        //自动刷新
        if (m_regulator != null && m_regulator.IsReady())
        {
            SetTip();
        }
    }
    private bool TipEnable
    {
        set
        {
            if (m_tip != null)
            {
                m_tip.enabled = value;
            }
        }
    }
    /// <summary>
    /// Tip rules: hidden when the type is not owned. Otherwise it shows if any of these holds,
    /// checked in order until one is true: summon points of 10 or more, IsCanAdvance, IsCanZhuHun,
    /// or IcRoleSetSkill.
    /// </summary>
    private void SetTip()
    {
        if (m_existRole == null)
        {
            TipEnable = false;
            return;
        }
        // The summon point value belongs to the main role, so at 10 or more every owned item shows
        // the tip.
        m_iHavePoint = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_SummonPoint);
        if (m_iHavePoint >= 10)
        {
            TipEnable = true;
            return;
        }
        m_isAdvanveTip = m_existRole.IsCanAdvance();
        if (m_isAdvanveTip)
        {
            TipEnable = true;
            return;
        }
        if(m_existRole.IsCanZhuHun())
        {
            TipEnable = true;
            return;
        }
        if (m_existRole.IcRoleSetSkill(m_pNowRole))
        {
            TipEnable = true;
            return;
        }
        TipEnable = false;
    }
}
public class IcZhaoHuanPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject m_closeButton;
    [SerializeField]
    private GameObject m_haveLists;
    [SerializeField]
    private GameObject m_line;
    [SerializeField]
    private GameObject m_noHaveLists;
    [SerializeField]
    private GameObject m_templateServant;
    [SerializeField]
    private UIDraggablePanel m_servantObj;
    /// <summary>
    /// Four tab buttons; each passes its index through onClickIndex to ChangeServant.
    /// </summary>
    [SerializeField]
    private GameObject[] m_changeButton = new GameObject[4];
    /// <summary>
    /// Current tab, reset to 0 by Clear and reused to rebuild after a star-up or the second panel's
    /// OK.
    /// </summary>
    private int m_iNowMetier = 0;
    [SerializeField]
    private GameObject m_secondPanel;
    [SerializeField]
    private GameObject m_SecondOk;
    [SerializeField]
    private IcModelView m_modeView;
    [SerializeField]
    private UILabel m_modeLable;
    [SerializeField]
    private UISprite[] m_stars = new UISprite[5];
    [SerializeField]
    private GameObject m_secondStars;
    [SerializeField]
    private GameObject m_zhaoHuanEffect;
    [SerializeField]
    private GameObject m_shengXingpanel;
    private IcShengXingUI m_shengXingUI;
    /// <summary>
    /// Gain per attribute from the last star-up, indexed like CRoleDefine.g_iCountAttrIndex[0..3];
    /// filled in AddStarReturn and read when showing results.
    /// </summary>
    private int[] m_addAttr = new int[4] { 0, 0, 0, 0 };
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_closeButton).onClick = ClosePanel;
        UIEventListener.Get(m_SecondOk).onClick = ClickSecondOk;
        for (int i = 0; i < 4; ++i)
        {
            UIEventListener.Get(m_changeButton[i], i).onClickIndex = ChangeServant;
        }
        // Opens tab 0 when the panel starts.
        ChangeServant(null, 0);
    }
    void OnEnable()
    {
        // Registered as ZhaoHuanPanelManage only while enabled; cleared again in OnDisable.
        IcCommonUIManager.Instance.ZhaoHuanPanelManage = this;
    }
    void OnDisable()
    {
        IcCommonUIManager.Instance.ZhaoHuanPanelManage = null;
    }
    void OnDestroy()
    {
    }
    void ClosePanel(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("zhaohuanpanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);

        CGameWorld.GetUIDataManager().SelectRole = null;
    }
    void ChangeServant(GameObject go, int iIndex)
    {
        UISprite pSprite = null;
        for (int i = 0; i < 4; ++i)
        {
            pSprite = m_changeButton[i].GetComponentInChildren<UISprite>();
            if (null != pSprite)
            {
                // The selected tab uses icon_003 and the others icon_002.
                pSprite.spriteName = i == iIndex ? "icon_003" : "icon_002";
            }
        }
        UpdateInfo(iIndex);
    }
    private void Clear()
    {
        m_servantObj.ResetRelative();
        CUtil.DeleteAllChildren(m_haveLists);
        CUtil.DeleteAllChildren(m_noHaveLists);
        m_iNowMetier = 0;
        m_secondPanel.SetActive(false);
    }
    public int NowMetier
    {
        get
        {
            return m_iNowMetier;
        }
    }
    /// <summary>
    /// Clear runs first and sets m_iNowMetier to 0, so an index outside 0 to 3 leaves both grids
    /// empty and the metier at 0.
    /// </summary>
    public void UpdateInfo(int iMetier)
    {
        Clear();
        if (iMetier < 0 || iMetier >= 4)
        {
            return;
        }
        m_iNowMetier = iMetier;
        IcPlayer pPlayer = CGameWorld.MainRole();
        // Owned servants outside formation split into upgradable and other lists; unowned types go
        // to DontHaveList.
        List<IcRoleInfo> aRoles = CGameWorld.GetRoleManager().GetServantListByMetire(iMetier);
        List<CBaseCreature> HaveList = new List<CBaseCreature>();
        List<IcRoleInfo> DontHaveList = new List<IcRoleInfo>();
        List<CBaseCreature> IsUpList = new List<CBaseCreature>();

        List<IcRoleInfo> ReturnList = new List<IcRoleInfo>();

        CBaseCreature pRole = null;

        for (int i = 0; i < aRoles.Count; ++i)
        {
            pRole = pPlayer.FindServantByTypeId(aRoles[i].GetTypeId());
            if (pRole != null)
            {
                // Servants in formation are skipped here and added by the slot loop below.
                if (pRole.m_iZhenIndex < 0)
                {
                    if (pRole.IsCanLvlUpStar())
                    {
                        IsUpList.Add(pRole);
                    }
                    else
                    {
                        HaveList.Add(pRole);
                    }
                }

            }
            else
            {
                DontHaveList.Add(aRoles[i]);
            }
        }
        
        HaveList.Sort(CompareLvl);
        DontHaveList.Sort(CDebrisManage.CompareByDebris);

        int Num = 0;
        // Formation slots 0 to 2: tab 0 takes all of them, other tabs only those whose GetAttr(26)
        // equals iMetier. Non-upgradable ones go to the front of HaveList in slot order, ahead of
        // the level-sorted rest.
        for (int i = 0; i < 3; i++)
        {
            pRole = pPlayer.GetZhenServant(i);
            if (pRole != null)
            {
                if (iMetier == 0 || (iMetier != 0 && iMetier == (int)pRole.GetAttr(26)))
                {
                    if (pRole.IsCanLvlUpStar())
                    {
                        IsUpList.Add(pRole);
                    }
                    else
                    {
                        HaveList.Insert(Num, pRole);
                        ++Num;
                    }
                }
            }
        }
        // Inserting the sorted list backwards at index 0 keeps its order: sorted A, B inserts B
        // then A, giving A, B, then HaveList.
        IsUpList.Sort(CompareLvl);
        for (int i = IsUpList.Count - 1; i >= 0; i--)
        {
            HaveList.Insert(0, IsUpList[i]);
        }
        //debris
        int j = 0;
        // Moves unowned roles from the front of DontHaveList into ReturnList while GetCompoundNum
        // is at least 1. It stops at the first that is not, so it depends on the debris sort. j
        // stays 0 because RemoveAt shifts the list.
        while (j < DontHaveList.Count)
        {
            //碎片数量
            if (CGameWorld.GetDebrisManage().GetCompoundNum(DontHaveList[j]) < 1f)
            {
                break;
            }
            ReturnList.Add(DontHaveList[j]);
            DontHaveList.RemoveAt(j);
        }

        // Final order of the top grid: summonable, upgradable, formation, then other owned
        // servants.
        for (int i = 0; i < HaveList.Count; ++i)
        {
            ReturnList.Add(HaveList[i].GetRoleInfo());
        }

        // Two columns at x -160 and 160. Each even index starts a row 120 lower, starting from y
        // 0: items 0 and 1 at y 0, items 2 and 3 at -120.
        int iWidth = 160, iHeight = 120;//半个
        int x = 0, y = iHeight;
        GameObject go = null;
        IcZhaoHuanItem pItem = null;
        m_haveLists.transform.localPosition = new Vector3(0, 0, 0);
        for (int i = 0; i < ReturnList.Count; ++i)
        {
            go = CUtil.AddChild(m_haveLists, m_templateServant);
            if (null != go)
            {
                if (i % 2 == 0)
                {
                    x = -iWidth;
                    y -= iHeight;
                }
                else
                {
                    x = iWidth;
                }
                go.transform.localPosition = new Vector3(x, y, 0f);
                pItem = go.GetComponent<IcZhaoHuanItem>();
                if (null != pItem)
                {
                    pItem.UpdateInfo(ReturnList[i]);
                }
            }
        }

        // The divider sits 100 below the last row and the unowned grid 100 lower; y restarts
        // because that grid is laid out in its own local space.
        y -= 100;
        m_line.transform.localPosition = new Vector3(0f, y, 0f);
        y -= 100;
        m_noHaveLists.transform.localPosition = new Vector3(0, y, 0);
        y = iHeight;
        for (int i = 0; i < DontHaveList.Count; ++i)
        {
            go = CUtil.AddChild(m_noHaveLists, m_templateServant);
            if (null != go)
            {
                if (i % 2 == 0)
                {
                    x = -iWidth;
                    y -= iHeight;
                }
                else
                {
                    x = iWidth;
                }
                go.transform.localPosition = new Vector3(x, y, 0f);
                pItem = go.GetComponent<IcZhaoHuanItem>();
                if (null != pItem)
                {
                    pItem.UpdateInfo(DontHaveList[i]);
                }
            }
        }
    }
    /// <summary>
    /// Reply layout: sbyte result, int data id, sbyte star, short skill id. A non-success result
    /// shows its message and reads nothing more.
    /// </summary>
    public void AddStarReturn(CG_CmdPacket pPacket)
    {
        EToClientMsg emsg = (EToClientMsg)pPacket.ReadSByte();
        if (emsg != EToClientMsg.Msg_Succes)
        {
            Language.ShowToClientMsg(emsg);
            return;
        }
        int iDataId = pPacket.ReadInt();
        IcRole pCre = CGameWorld.MainRole().GetServantByDataId(iDataId);
        if (null == pCre)
        {
            return;
        }
        // Attribute values before SetStar; after it, the difference is stored, e.g. 100 then 130
        // stores 30.
        for (int i = 0; i < 4; ++i)
        {
            m_addAttr[i] = pCre.GetValidAttr(CRoleDefine.g_iCountAttrIndex[i]);
        }

        sbyte sb = pPacket.ReadSByte();
        pCre.SetStar(sb);
        int iSkillTypeId = (int)pPacket.ReadShort();
        if (iSkillTypeId > 0)
        {
            CBaseSkill pSkill = CGameWorld.GetSkillManager().FindSkill(iSkillTypeId);
            if(pSkill != null)
                IcMessageQueue.PushMessage(string.Format("{0}进阶成功，开启了技能{1}。", pCre.BracketsName, pSkill.GetName()));
        }
        for (int i = 0; i < 4; ++i)
        {
            m_addAttr[i] = pCre.GetValidAttr(CRoleDefine.g_iCountAttrIndex[i]) - m_addAttr[i];
        }
        
        ShowZhaoHuanSecond(pCre, false);
    }

    /// <summary>
    /// Orders by level descending, then POWER descending. Nulls go after non-null roles, the
    /// opposite of IcServantSelect.Compare.
    /// </summary>
    private static int CompareLvl(CBaseCreature x, CBaseCreature y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else
        {
            if (y == null)
            {
                return -1;
            }
        }
        
        int ix = x.GetAttr((int)(IPD.LEVEL));
        int iy = y.GetAttr((int)(IPD.LEVEL));

        if (ix > iy)
        {
            return -1;
        }
        else if (iy > ix)
        {
            return 1;
        }
        ix = x.GetAttr((int)(IPD.POWER));
        iy = y.GetAttr((int)(IPD.POWER));
        if (ix > iy)
        {
            return -1;
        }
        else if (iy > ix)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// bZhaoHuan false replaces any previous IcShengXingUI with one listing positive gains, then
    /// rebuilds the tab. True opens the second panel with model, stars and summon text.
    /// </summary>
    public void ShowZhaoHuanSecond(IcRole pRole, bool bZhaoHuan)
    {
        if (!bZhaoHuan)
        {
            if (m_shengXingUI != null)
            {
                CUtil.Destroy(m_shengXingUI.gameObject);
            }

            if (m_shengXingpanel != null)
            {
                int iAttr = 0;
                List<string> CountString = new List<string>();
                for (int i = 0; i < 4; ++i)
                {
                    iAttr = m_addAttr[i];
                    if (iAttr > 0)
                    {
                        // Each gain is wrapped in NGUI green colour markup.
                        CountString.Add(string.Format("[00ff00]{0}: +{1}[-]", CRoleDefine.GetRoleAttrString(CRoleDefine.g_iCountAttrIndex[i]), iAttr));
                    }
                }

                GameObject go = CUtil.AddChild(gameObject, m_shengXingpanel);
                m_shengXingUI = go.GetComponent<IcShengXingUI>();
                if (m_shengXingUI != null)
                {
                    m_shengXingUI.SetShengXingRole(pRole, CountString);
                }
            }

            UpdateInfo(m_iNowMetier);
        }
        else
        {

            ClearSecond();
            if (pRole == null)
            {
                return;
            }
            m_secondPanel.SetActive(true);
            if (null != m_modeView)
            {
                // The display model is rebuilt, told whether the role is the fight role.
                pRole.DestroyShow();
                pRole.CreateShow(pRole == CGameWorld.FightRole());
                m_modeView.role = pRole;
                m_modeView.RefreshView();
            }
            SetStars(pRole.GetAttr((int)IPD.POWER));
            
            if (bZhaoHuan)
            {
                m_zhaoHuanEffect.SetActive(true);
                // POWER + 1 matches the number of star sprites SetStars enables.
                m_modeLable.text = string.Format(Language.Get("FormatZhaoHuanGet"), pRole.GetAttr((int)IPD.POWER) + 1, pRole.GetName());
            }
            else
            {
                m_modeLable.text = string.Format(Language.Get("FormatStarUp"), pRole.GetName(), pRole.GetAttr((int)IPD.POWER) + 1);
                SetAttrEffect();
            }
        }
    }

    private void SetAttrEffect()
    {
        int iAttr = 0;
        List<string> CountString = new List<string>();
        for (int i = 0; i < 4; ++i)
        {
            iAttr = m_addAttr[i];
            if (iAttr > 0)
            {
                CountString.Add(string.Format("[00ff00]{0}: +{1}[-]", CRoleDefine.GetRoleAttrString(CRoleDefine.g_iCountAttrIndex[i]), iAttr));
            }
        }

        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(CountString);
        }
    }
    /// <summary>
    /// Values outside 0 to 3 fall back to 0. It enables iStar + 1 sprites and shifts the row left
    /// 12.5 per extra star, e.g. 2 gives x -25 and three stars.
    /// </summary>
    private void SetStars(int iStar)
    {
        if (iStar < 0 ||
            iStar >= 4)
        {
            iStar = 0;
        }
        m_secondStars.transform.localPosition = new Vector3(-12.5f * iStar, -300f, 0f);
        for (int i = 0; i <= iStar; ++i)
        {
            m_stars[i].enabled = true;
        }
    }
    
    private void ClickSecondOk(GameObject go)
    {
        // The tab is rebuilt before the second panel is hidden.
        UpdateInfo(m_iNowMetier);

        m_secondPanel.SetActive(false);
    }
    void ClearSecond()
    {
        m_modeLable.text = string.Empty;
        m_zhaoHuanEffect.SetActive(false);
        // All five stars are hidden here, so SetStars only needs to enable.
        for (int i = 0; i < 5; ++i)
        {
            m_stars[i].enabled = false;
        }
    }
}
