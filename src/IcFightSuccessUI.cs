/*
 * Shows the reward panel after a won fight and routes the player onward. Start reads the mode that
 * the previous screen left in IcCommonUIManager.gotoTarget, fills the item row from that mode's
 * award list, then resets gotoTarget to None. The close and next buttons either reopen a panel
 * directly, or set gotoTarget plus FightDeadChoose and return to town so a window opens after the
 * scene change. Role AI updates stay paused while the panel is open and both buttons turn them
 * back on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IcFightSuccessUI : MonoBehaviour
{
    /// <summary>
    /// Horizontal distance between reward slots. Even counts add a half step (80) so the row stays
    /// centred.
    /// </summary>
    private const int SPCING_X = 160;

    [SerializeField]
    private GameObject m_closeButton;               //关闭按钮
    [SerializeField]
    private GameObject m_nextButton;                //下一关
    [SerializeField]
    private UILabel m_tip;
    [SerializeField]
    private GameObject m_itemParent;
    [SerializeField]
    private GameObject m_itemSlot;
    [SerializeField]
    private UILabel m_lueDuoInfo;

    /// <summary>
    /// Set only by UpdateLueDuoInfo. It decides whether the next button leaves for the activity
    /// panel or starts another plunder fight.
    /// </summary>
    bool bHaveFuWen = false;

    /// <summary>
    /// Mode copied from gotoTarget in InitData. Both button handlers branch on it after gotoTarget
    /// itself has been cleared.
    /// </summary>
    EMaterialDefault m_nowUI = EMaterialDefault.EMD_None;
    void Start()
    {
        // Saves the current AI flag for the UI data manager before pausing role AI. Both buttons
        // later set the flag back to true rather than to this saved value.
        CGameWorld.GetUIDataManager().IsOpenUpdateUI = CGameWorld.GetApp().m_updateRoleAI;
        CGameWorld.GetApp().m_updateRoleAI = false;
        InitButtons();
        InitData();
    }

    private void InitButtons()
    {
        if (null != m_closeButton) { UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton; }
        if (null != m_nextButton) { UIEventListener.Get(m_nextButton).onClick = OnTriggerNextButton; }
    }

    void OnTriggerCloseButton(GameObject go)
    {
        // Only the arena tower mode has a pending challenge target to drop before leaving.
        if (m_nowUI == EMaterialDefault.EMD_ArenaTower)
        {
            IcArenaTower.Instance.ClearNowChallengeRole(null);
        }
        CGameWorld.GetApp().m_updateRoleAI = true;
        IcCommonUIManager.Instance.DeleteWindow("fightSuccessPanel");
        // The same panel stands for a timed map's end (baoXiangSuccessPanel).
        IcCommonUIManager.Instance.DeleteWindow("baoXiangSuccessPanel");
        // gotoTarget is reset after ReturnToCity, so no destination window is chosen on arrival in
        // town.
        CGameWorld.GetSceneManager().ReturnToCity();
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }
    void OnTriggerNextButton(GameObject go)
    {
        CGameWorld.GetApp().m_updateRoleAI = true;
        if (m_nowUI == EMaterialDefault.EMD_YuanZhengAward)
        {
            int nNextfloor = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_YuanZhengLvl);
            // The saved expedition level is compared against 15. Below it the activity panel
            // reopens on the expedition entry. At 15 or above a message is shown and the panel
            // closes as if the close button were pressed.
            if (nNextfloor < 15)
            {
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_YuanZhengAward;
                IcCommonUIManager.Instance.DeleteWindow("fightSuccessPanel");
                IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
            }
            else
            {
                IcMessageQueue.PushMessage(Language.Get("IsYuanZhengMax"));
                OnTriggerCloseButton(null);
            }
        }
        else if (m_nowUI == EMaterialDefault.EMD_LueDuoAward_OK)
        {
            // A rune fragment was won (DebrisId > 0), so the button reads "Return" and goes to the
            // activity panel. Otherwise it reads "Again" and a new plunder fight is started
            // directly.
            if (bHaveFuWen)
            {
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_LueDuoAward_OK;
                IcCommonUIManager.Instance.DeleteWindow("fightSuccessPanel");
                IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
            }
            else
            {
                CGameWorld.GetArenaDataManage().AgainPlunderFight();
            }
        }
        else if (m_nowUI == EMaterialDefault.EMD_MiJingAward)
        {
            // These modes go back to town and leave FightDeadChoose set, so the named window opens
            // after the scene change.
            IcCommonUIManager.Instance.DeleteWindow("fightSuccessPanel");
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_MiJingAward;
            IcCommonUIManager.Instance.FightDeadChoose = "worldmapui";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true; 
            CGameWorld.GetSceneManager().ReturnToCity();
        }
        else if (m_nowUI == EMaterialDefault.EMD_ShiLianAward)
        {
            // The destination target is EMD_HeroShiLian, not the award value this mode was opened
            // with.
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_HeroShiLian;
            IcCommonUIManager.Instance.FightDeadChoose = "activitypanel";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true; 
            CGameWorld.GetSceneManager().ReturnToCity();
        }
        else if (m_nowUI == EMaterialDefault.EMD_GuildFuBen)
        {
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_GuildFuBen;
            IcCommonUIManager.Instance.FightDeadChoose = "myguildpanel";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true; 
            CGameWorld.GetSceneManager().ReturnToCity();
        }
        else if (m_nowUI == EMaterialDefault.EMD_ArenaTower)
        {
            IcCommonUIManager.Instance.DeleteWindow("fightSuccessPanel");
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_ArenaTower;
            IcCommonUIManager.Instance.FightDeadChoose = "activitypanel";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true; 
            CGameWorld.GetSceneManager().ReturnToCity();
        }
        else if (m_nowUI == EMaterialDefault.EMD_LueDuoAward_OK)
        {
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_LueDuoAward_OK;
            IcCommonUIManager.Instance.DeleteWindow("fightSuccessPanel");
            IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
        }
        else if (m_nowUI == EMaterialDefault.EMD_KuaGuoKuaFu)
        {
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_KuaGuoKuaFu;
            IcCommonUIManager.Instance.FightDeadChoose = "rankingpanel";
            IcCommonUIManager.Instance.FightDeadChooseEnable = true; 
            CGameWorld.GetSceneManager().ReturnToCity();
        }
        else
        {
            // Any mode without its own branch, including None, behaves exactly like the close
            // button.
            OnTriggerCloseButton(null);
        }
    }

    void InitData()
    {
        // Cleared first, because only the plunder mode writes to this label.
        m_lueDuoInfo.text = string.Empty;
        
        // Must be read before gotoTarget is reset at the end of this method.
        m_nowUI = IcCommonUIManager.Instance.gotoTarget;
        stGetAwardData pAwward = null;
        if (m_nowUI == EMaterialDefault.EMD_YuanZhengAward)
        {
            pAwward = CGameWorld.GetArenaDataManage().GetYuanZhengAwardData();
            if (pAwward != null)
            {
                // A null expedition award leaves the item row and tip unchanged.
                UpdateInfo(pAwward);
            }
        }
        else if (IcCommonUIManager.Instance.gotoTarget == EMaterialDefault.EMD_LueDuoAward_OK )
        {
            UpdateLueDuoInfo();
        }
        else if (m_nowUI == EMaterialDefault.EMD_MiJingAward)
        {
            UpdateMiJingInfo();
        }
        else if (m_nowUI == EMaterialDefault.EMD_ShiLianAward)
        {
            UpdateShiLianInfo();
        }
        else if (m_nowUI == EMaterialDefault.EMD_GuildFuBen)
        { 
            UpdateGuildFuBenInfo();
        }
        else if (m_nowUI == EMaterialDefault.EMD_ArenaTower)
        {
            UpdateArenaTowerInfo();
        }
        else if (m_nowUI == EMaterialDefault.EMD_KuaGuoKuaFu)
        {
            UpdateKuaGuoFuInfo();
        }
        // Consuming the target here stops a later panel from reusing a stale mode. Next-button
        // branches set it again for the screen they open.
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_None;
    }

    /// <summary>
    /// Write-only wrapper that ignores the text when no tip label is assigned.
    /// </summary>
    string Tip
    {
        set
        {
            if (m_tip != null)
            {
                m_tip.text = value;
            }
        }

    }

    /// <summary>
    /// Builds the expedition reward row. Positive ids below eAward_Max are currency-style awards,
    /// larger positive ids are items, and zero or negative ids are creature templates looked up by
    /// the negated id. The slot's x position depends on its index in the full list, so entries that
    /// are not drawn still take up a position.
    /// </summary>
    void UpdateInfo(stGetAwardData pData)
    {
        if (m_itemParent == null || m_itemSlot == null)
        {
            return;
        }
        // Old slots are removed so reopening or refilling does not stack rows.
        CUtil.DeleteAllChildren(m_itemParent);

        int nCount = pData.m_iItems.Count;

        if (nCount == 0)
        {
            Tip = Language.Get("AwardNoItems");
        }
        else
        {
            Tip = Language.Get("TextGetItem");
        }
        GameObject pObj = null;
        for (int i = 0; i < nCount; i++)
        {
            if (pData.m_iItems[i].m_iItemId > 0)
            {
                if (pData.m_iItems[i].m_iItemId < (int)EAwardType.eAward_Max)
                {
                    pObj = CUtil.AddChild(m_itemParent, m_itemSlot);
                    // Worked example: with 3 entries, nCount/2 is 1 and x is -160, 0, 160. With 4
                    // entries, nCount/2 is 2 and x is -320+80=-240, -80, 80, 240.
                    if (nCount % 2 != 0)
                        pObj.transform.localPosition = new Vector3((i - nCount / 2) * SPCING_X, 0, 0);
                    else
                        pObj.transform.localPosition = new Vector3((i - nCount / 2) * SPCING_X + 80, 0, 0);
                    IcSlot pSlot = pObj.GetComponent<IcSlot>();
                    pSlot.SetAwardSlot((EAwardType)pData.m_iItems[i].m_iItemId, pData.m_iItems[i].m_iItemNum, false);
                    pSlot.Name = IcSlot.GetAwardName((EAwardType)pData.m_iItems[i].m_iItemId);
                }
                else
                {
                    CIsItem pItemData = CGameWorld.GetItemManager().Search(pData.m_iItems[i].m_iItemId);
                    if (pItemData == null)
                    {
                        // An unknown item id ends the whole method here, so later entries in the
                        // list are not drawn.
                        return;
                    }
                    pObj = CUtil.AddChild(m_itemParent, m_itemSlot);
                    if (nCount % 2 != 0)
                        pObj.transform.localPosition = new Vector3((i - nCount / 2) * SPCING_X, 0, 0);
                    else
                        pObj.transform.localPosition = new Vector3((i - nCount / 2) * SPCING_X + 80, 0, 0);
                    IcSlot pSlot = pObj.GetComponent<IcSlot>();
                    pSlot.ServedObj = pItemData;
                    pSlot.Name = pItemData.QualityName;
                    pSlot.Num = pData.m_iItems[i].m_iItemNum;
                }
            }
            else
            {
                // Example: an id of -12 looks up creature template 12.
                IcRoleInfo pCreature = CGameWorld.GetRoleManager().FindCreatureTP(-pData.m_iItems[i].m_iItemId);
                if (pCreature != null)
                {
                    pObj = CUtil.AddChild(m_itemParent, m_itemSlot);
                    if (nCount % 2 != 0)
                        pObj.transform.localPosition = new Vector3((i - nCount / 2) * SPCING_X, 0, 0);
                    else 
                        pObj.transform.localPosition = new Vector3((i - nCount / 2) * SPCING_X+80, 0, 0);
                    if (null != pObj)
                    {
                        IcSlot pSlot = pObj.GetComponent<IcSlot>();
                        pSlot.ServedObj = pCreature;
                        pSlot.Num = pData.m_iItems[i].m_iItemNum;
                        pSlot.Name = pCreature.GetName();
                        // Creature slots are flagged for scaling, unlike item and award slots.
                        pSlot.SlotScale = true;
                    }
                }
            }
        }
    }


    void UpdateLueDuoInfo()
    {
        if (m_itemParent == null || m_itemSlot == null)
        {
            return;
        }
        // Reset before reading the new result, so a previous plunder cannot carry the rune flag
        // over.
        bHaveFuWen = false;
        UpdateItemList(CGameWorld.GetArenaDataManage().m_pLueDuoAward);

        int nU8FuBenID = CGameWorld.GetArenaDataManage().DebrisId;
        UILabel pLabel = m_nextButton.GetComponentInChildren<UILabel>();
        if (null != pLabel)
        {
            // bHaveFuWen is only set when the next button has a child label. Without one it stays
            // false and the button always replays.
            if (nU8FuBenID > 0)//有符文更新
            {
                bHaveFuWen = true;
                pLabel.text = Language.Get("Return");
            }
            else
            {
                m_lueDuoInfo.text = Language.Get("TextDuoBaoNoRewardItem");
                pLabel.text = Language.Get("TextAgain");
            }
        }
    }

    void UpdateMiJingInfo()
    {
        if (m_itemParent == null || m_itemSlot == null)
        {
            return;
        }
        // The secret-realm, trial and guild-dungeon modes share the same pattern: the list is
        // drawn and the next button is relabelled "Again".
        UpdateItemList(CGameWorld.GetArenaDataManage().m_pMiJingAward);
        UILabel pLabel = m_nextButton.GetComponentInChildren<UILabel>();
        if (null != pLabel)
        {
            pLabel.text = Language.Get("TextAgain");
        }
    }

    void UpdateShiLianInfo()
    {
        if (m_itemParent == null || m_itemSlot == null)
        {
            return;
        }
        UpdateItemList(CGameWorld.GetArenaDataManage().m_pShiLianAward);
        UILabel pLabel = m_nextButton.GetComponentInChildren<UILabel>();
        if (null != pLabel)
        {
            pLabel.text = Language.Get("TextAgain");
        }
    }

    void UpdateGuildFuBenInfo()
    {
        if (m_itemParent == null || m_itemSlot == null)
        {
            return;
        }
        UpdateItemList(CGameWorld.GetGuildDataManage().GetGuildFuBenAward());
        UILabel pLabel = m_nextButton.GetComponentInChildren<UILabel>();
        if (null != pLabel)
        {
            pLabel.text = Language.Get("TextAgain");
        }
    }

    /// <summary>
    /// Cross-server mode shows no reward slots. It only relabels the next button.
    /// </summary>
    void UpdateKuaGuoFuInfo()
    {
        if (m_itemParent == null || m_itemSlot == null)
        {
            return;
        }
        UILabel pLabel = m_nextButton.GetComponentInChildren<UILabel>();
        if (null != pLabel)
        {
            pLabel.text = Language.Get("TextAgain");
        }
    }

    void UpdateArenaTowerInfo()
    {
        if (m_itemParent == null || m_itemSlot == null)
        {
            return;
        }
        
     // UpdateItemList sets the "no items" tip for an empty list. The check after it then
     // overwrites that tip with the already-claimed message, so the order of the two steps
     // matters.
     UpdateItemList(IcArenaTower.Instance.m_pAwardList);
     if (IcArenaTower.Instance.m_pAwardList.Count < 1)
            Tip = Language.Get("Text_hasGetLayerAward");
    }

    /// <summary>
    /// Shared list renderer for every mode except the expedition. It uses the same id rules and
    /// centring as UpdateInfo. Unlike UpdateInfo, an unknown item id skips only that entry, and the
    /// tip is not set when the list has items.
    /// </summary>
    void UpdateItemList(List<stItemInfo> pList)
    {
        if (pList == null)
        {
            // A null list leaves the previous slots in place, because clearing happens only after
            // this check.
            return;
        }
        CUtil.DeleteAllChildren(m_itemParent);

        int nCount = pList.Count;

        if (nCount == 0)
        {
            Tip = Language.Get("AwardNoItems");
        }
        GameObject pObj = null;
        // The loop bound is the list count itself, and nCount equals it, so positions use the same
        // centring example as UpdateInfo.
        for (int i = 0; i < pList.Count; i++)
        {
            if (pList[i].m_iItemId > 0)
            {
                if (pList[i].m_iItemId < (int)EAwardType.eAward_Max)
                {
                    pObj = CUtil.AddChild(m_itemParent, m_itemSlot);
                    if (nCount % 2 != 0)
                        pObj.transform.localPosition = new Vector3((i - nCount / 2) * SPCING_X, 0, 0);
                    else
                        pObj.transform.localPosition = new Vector3((i - nCount / 2) * SPCING_X + 80, 0, 0);
                    IcSlot pSlot = pObj.GetComponent<IcSlot>();
                    pSlot.SetAwardSlot((EAwardType)pList[i].m_iItemId, pList[i].m_iItemNum, false);
                    pSlot.Name = IcSlot.GetAwardName((EAwardType)pList[i].m_iItemId);
                }
                else
                {
                    CIsItem pItemData = CGameWorld.GetItemManager().Search(pList[i].m_iItemId);
                    if (pItemData != null)
                    {
                        pObj = CUtil.AddChild(m_itemParent, m_itemSlot);
                        if (nCount % 2 != 0)
                            pObj.transform.localPosition = new Vector3((i - nCount / 2) * SPCING_X, 0, 0);
                        else
                            pObj.transform.localPosition = new Vector3((i - nCount / 2) * SPCING_X + 80, 0, 0);
                        IcSlot pSlot = pObj.GetComponent<IcSlot>();
                        pSlot.ServedObj = pItemData;
                        pSlot.Name = pItemData.QualityName;
                        pSlot.Num = pList[i].m_iItemNum;
                    }
                }
            }
            else
            {
                // Creature rewards use negative ids. The negation turns the id into a template id
                // for the role manager.
                IcRoleInfo pCreature = CGameWorld.GetRoleManager().FindCreatureTP(-pList[i].m_iItemId);
                if (pCreature != null)
                {
                    pObj = CUtil.AddChild(m_itemParent, m_itemSlot);
                    if (nCount % 2 != 0)
                        pObj.transform.localPosition = new Vector3((i - nCount / 2) * SPCING_X, 0, 0);
                    else 
                        pObj.transform.localPosition = new Vector3((i - nCount / 2) * SPCING_X+80, 0, 0);
                    if (null != pObj)
                    {
                        IcSlot pSlot = pObj.GetComponent<IcSlot>();
                        pSlot.ServedObj = pCreature;
                        pSlot.Num = pList[i].m_iItemNum;
                        pSlot.Name = pCreature.GetName();
                        pSlot.SlotScale = true;
                    }
                }
            }
        }
    }
}
