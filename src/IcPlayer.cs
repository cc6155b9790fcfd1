/*
 * Holds the local player's client-side state and the operations on it: a dictionary of owned
 * servants keyed by role id, a formation array of placed servants with a parallel array of helper
 * servants, and a list of servants now fighting that most combat helpers walk through. Server
 * packets fill packed integer arrays (player vars, save attributes, countdown end times), and many
 * getters decode them as decimal digits, base-100 pairs or bit flags. Request methods write a
 * CG_CmdPacket on the map or login connection, send it, and often start a client wait state until
 * the reply comes. Formation edits go through SetZhenServant and RemoveZhenServant, which keep
 * each role's zhen index and its helper bonus in step with the array, and InitZhenFigthServants
 * rebuilds the fight list from the formation. Many methods read state through
 * CGameWorld.MainRole() as well as through this.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class IcPlayer : IcRole
{
    /// <summary>
    /// Static, so one value is shared by every IcPlayer instance rather than held per player.
    /// </summary>
    public static bool b_IsReadNoticeBoard = false;

    /// <summary>
    /// Bit mask: AddVipBao ORs bits in and IsCheckVipbao reports whether any bit of its argument is
    /// already set.
    /// </summary>
    private int m_iVipBao;
    /// <summary>
    /// Skills built by AddAllFightServatAttrByJunXian and undone by
    /// RemoveAllFightServatAttrByJunXian; removal subtracts each listed skill's attributes, so the
    /// list must still hold the skills that were applied.
    /// </summary>
    private List<CBaseSkill> m_allJunXianSkill;
    /// <summary>
    /// VIP money balance; SetVipMoney and AddVipMoney both clamp it to zero or more.
    /// </summary>
    private int m_iVipMenoy;
    /// <summary>
    /// Player variables read from the server; every accessor guards the index to the range 0 to 47.
    /// </summary>
    private int[] m_iPlayerVar = null;
    /// <summary>
    /// Absolute end times indexed by EPlayerTime; GetPlayerDownTime turns them into seconds left by
    /// subtracting the server time.
    /// </summary>
    private int[] m_iPlayerDownTime = null;
    /// <summary>
    /// Save attributes indexed by ESaveAttrIndex; ClearInfo reallocates the array at
    /// ESaveAttrIndex_Max length, all zero.
    /// </summary>
    private int[] m_saveAttr = null;
    /// <summary>
    /// Data id of the born servant; AddServant treats 0 as unset and GetLevel compares the fight
    /// role against it.
    /// </summary>
    public int m_iBornServantDataId;

    /// <summary>
    /// Current ZhuZhan role; AddZhenServant clears it when that role is placed, and
    /// CanAddZhuZhanServant only offers a new one while it is null.
    /// </summary>
    public IcRole m_pNowZhuZhan;
    /// <summary>
    /// Owned servants keyed by role id (m_iId); AddServant replaces any entry with the same id or
    /// the same type.
    /// </summary>
    private Dictionary<long, IcRole> m_servants;
    /// <summary>
    /// Formation slots; each placed role's m_iZhenIndex holds its slot and is -1 when not placed,
    /// which SetZhenServant and RemoveZhenServant keep in step.
    /// </summary>
    public IcRole[] m_zhenServants;
    private IcRole m_bornServant;
    /// <summary>
    /// Servants in the current fight, built from the formation in slot order; slot order matters
    /// because several loops skip index 0 and EnableAssistFightServant gives index 1 its own
    /// position.
    /// </summary>
    public List<IcRole> m_fightServants;
    /// <summary>
    /// Heroes reported by SendYuanZhengEnd; AddYuanZhengHero stops adding once the list holds more
    /// than six.
    /// </summary>
    public List<IcRole> m_pYuanZhengHero;
    /// <summary>
    /// Sixteen monster HP values, read, cleared and sent as a block.
    /// </summary>
    public int[] m_iYuanZhengMoseHp;
    /// <summary>
    /// MiJing progress keyed by MiJing id; AddMijing overwrites an existing entry for the same id.
    /// </summary>
    private Dictionary<int, stMiJingPlayer> m_oAllMiJing;
    public int m_iGuildZhiWei;
    public int m_iGuildQiZhi;
    public string m_strPromotionId;
    public bool m_bInvitedByPromotion;
    public int GivePetItemNum;
    public int m_deadSceneId;
    /// <summary>
    /// Cache of looked-up player data keyed by data id; SendLookPlayerInfo answers from it before
    /// asking the server.
    /// </summary>
    private Dictionary<int, stArenaLookData> m_oAllLookPlayer;
    /// <summary>
    /// Same cache keyed by player name, filled together with the id cache by ReadLookPlayerInfo.
    /// </summary>
    private Dictionary<string, stArenaLookData> m_oAllLookPlayerName;
    public int m_iVipLvl;
    /// <summary>
    /// Helper servants parallel to m_zhenServants: the helper at index i lends its bonus to the
    /// formation role at slot i.
    /// </summary>
    public CBaseCreature[] m_pHelpServant;
    public int m_iHuoDongTimeAward;
    /// <summary>
    /// End time of the seven-day activity, compared against server time by IsNew7Day.
    /// </summary>
    public int m_i7DayHDEndTime;
    public int m_iNowCourageSeaMapId;
    /// <summary>
    /// -1 means the card set has not been initialized; IsInitCourageSeaOk tests for that.
    /// </summary>
    public int m_iNowCourageCardIndex;
    /// <summary>
    /// Four card slots; a slot stays null when the server sent item id 0 for it.
    /// </summary>
    public stItemInfo[] m_pCourageCard;
    /// <summary>
    /// Assistant data ids read at login, kept without duplicates and without 0.
    /// </summary>
    public List<int> m_assisTantAddition;
    /// <summary>
    /// Combat value bonus recomputed from scratch by AssistantUpdateInfo.
    /// </summary>
    public int upAssisTantZhanli;


    /// <summary>
    /// True when any bit of iSte overlaps the mask; with mask 4 and iSte 6 the AND is 4, so it
    /// returns true.
    /// </summary>
    private bool IsCheckVipbao(int iSte)
    {
        return (iSte & m_iVipBao) > 0;
    }

    public void AddVipBao(int iSte)
    {
        // Returns before ORing if any bit already overlaps, so with mask 4 and iSte 6 the mask
        // stays 4.
        if (IsCheckVipbao(iSte))
            return;
        m_iVipBao |= iSte;
    }
     /// <summary>
     /// Checks in order that a MiJing is selected, that the PowerLose save attribute is at least 2,
     /// that the chapter has enough stars and that the MiJing state does not report the flag tested
     /// with 16; only then sends the look request and starts the MiJing wait.
     /// </summary>
     public void SendLookMijing()
    {
        stMiJingData pMiJingData = CGameWorld.GetUIDataManager().NowMiJingData;
        if (pMiJingData == null)
            return;
        // With a value below 2 the player is shown a purchase selection tip instead of sending
        // anything.
        if (CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_PowerLose) < 2)
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                IcCommonUIManager.Instance.TextEffectUIManage.SetSelectionTip(Language.Get("UseMoney_BuyNaiLi"), (int)EUseOpType.EUseOp_BuyNaiLi);
            return;
        }
        // The required star count is compared against the stars earned in the MiJing's land.
        if (pMiJingData.iNeedStar > CGameWorld.MainRole().GetChapterStar(pMiJingData.iLandId))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_ChapterStar);
            return;
        }
        stMiJingPlayer pMiJingPlayer = CGameWorld.MainRole().FindMiJing(pMiJingData.iId);
        if (pMiJingPlayer != null)
        {
            // An id with no stored progress skips this check and is sent.
            if (pMiJingPlayer.IsCheckEven(16))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Mijng_All_End);
                return;
            }
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        CG_CmdPacket cmd = pNet.BeginWrite();
        // Packet layout: short group, byte command, byte sub-command, short MiJing id.
        cmd.WriteShort(977);
        cmd.WriteByte((sbyte)(int)ERoleCmdEx.ERoleCmdEx_MijingMessage);
        cmd.WriteByte((sbyte)(int)ERoleTypeEx.ERoleTypeSub_Mijing_Look);
        cmd.WriteShort((short)pMiJingData.iId);
        // Sent with no wait type; the MiJing wait is started separately on the next step.
        pNet.SendNew(cmd, EWaitType.EWaitTypeNone);

        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMiJing);
    }
    public void SendFightWinMijing()
    {
        // Sends the fight result for the selected MiJing; without a selection it only logs an
        // error.
        stMiJingData pMiJingData = CGameWorld.GetUIDataManager().NowMiJingData;
        if (pMiJingData == null)
        {
            IcLog.LogError("miJing Data is null！");
            return;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
       
        CG_CmdPacket cmd = pNet.BeginWrite();
        cmd.WriteShort(977);
        cmd.WriteByte((sbyte)(int)ERoleCmdEx.ERoleCmdEx_MijingMessage);
        cmd.WriteByte((sbyte)(int)ERoleTypeEx.ERoleTypeSub_Mijing_Result);
        cmd.WriteShort((short)pMiJingData.iId);
        pNet.SendNew(cmd, EWaitType.EWaitTypeNone);

        // EndWait is passed as the callback, and it calls this method again, so each time the
        // callback runs the result request is resent and a new wait begins.
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMiJing, EndWait);
    }
    public void EndWait()
    {
        // Resends the MiJing result; it is the wait callback given by SendFightWinMijing.
        SendFightWinMijing();
    }
    public void AddAllFightServatAttrByJunXian()
    {
        // Clearing drops the old skills without subtracting their attributes, so
        // RemoveAllFightServatAttrByJunXian must run first when they were applied, or fight
        // servants end up with both sets.
        m_allJunXianSkill.Clear();
        // Skill types come from the current JunXian id; position i in this list is also the index
        // passed to GetJunXianSkillLvl.
        List<int> junxianSkillType = CGameWorld.GetRoleManager().GetJunXianSkillById(m_iJunXianId);
        for (int i = 0; i < junxianSkillType.Count; i++)//军衔技能
        {
            // A skill type that GetNewSkill cannot build yields null and is skipped, which shifts
            // later skills down one place in m_allJunXianSkill.
            CBaseSkill pSkill = CGameWorld.GetSkillManager().GetNewSkill(junxianSkillType[i], (int)ESkillType.ESkillType_Initiative, 0);
            if (pSkill != null)
            {
                // The level is a base-100 digit pair of the MilitaryLvl save attribute plus one,
                // see GetJunXianSkillLvl.
                pSkill.LevelUpToMon(GetJunXianSkillLvl(i));
                m_allJunXianSkill.Add(pSkill);
            }

        }

        // Overwritten for each skill that has attribute info, so only the last such skill decides
        // whether the effect below shows.
        int TotleAtt = 0;
        CBaseSkill pTempSkill = null;
        List<string> attrString = new List<string>();
        for (int i = 0; i < m_allJunXianSkill.Count; i++)
        {
            pTempSkill = m_allJunXianSkill[i];
            if (pTempSkill != null && pTempSkill.m_pAttrInfo != null)
            {
                IcRole temp = null;
                // Every non-null fight servant receives the skill's attribute change, the fight
                // role included.
                for (int j = 0; j < m_fightServants.Count; j++)
                {
                    temp = m_fightServants[j];
                    if (temp != null)
                        pTempSkill.ChangeRoleAttr(temp);
                }

                TotleAtt = pTempSkill.GetAttr((int)EThingAttr.EThingAttr_Cp);
                int attrTemp = pTempSkill.m_pAttrInfo.m_iRoleAttr1;
                int tempValue = pTempSkill.GetValidAttr((int)EThingAttr.EThingAttr_JunkXianUplevelAdd);
                // A line is added only when the skill names an attribute and its level-up bonus is
                // positive.
                if (attrTemp > 0 && tempValue > 0)
                {
                    // Green color markup around "attribute name: +value" for the floating text
                    // panel.
                    attrString.Add(String.Format("[00ff00]{0}: +{1}[-]", CRoleDefine.GetRoleAttrString(attrTemp), tempValue));
                }
            }
        }
        // The effect is placed at the fight role's position, so CGameWorld.FightRole() must be set
        // when the combat value is positive.
        if (TotleAtt > 0)
        {
            Vector3 pos = CGameWorld.FightRole().GetPosition();
            CGameWorld.GetEffectManager().AddEffectPosition(TotleAtt, pos);
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(attrString);
        }
    }
    /// <summary>
    /// Reverses AddAllFightServatAttrByJunXian by subtracting each skill's attributes from each
    /// current fight servant, then empties the skill list; it subtracts from whatever
    /// m_fightServants holds now, so the list should be the one the skills were applied to.
    /// </summary>
    public void RemoveAllFightServatAttrByJunXian()
    {
        CBaseSkill pTempSkill = null;
        for (int i = 0; i < m_allJunXianSkill.Count; i++)
        {
            pTempSkill = m_allJunXianSkill[i];
            if (pTempSkill != null && pTempSkill.m_pAttrInfo != null)
            {
                IcRole temp = null;
                for (int j = 0; j < m_fightServants.Count; j++)
                {
                    temp = m_fightServants[j];
                    if (temp != null)
                        pTempSkill.DecRoleAttr(temp);
                }
            }
        }
        m_allJunXianSkill.Clear();
    }
    public void SendShiLianEnd(int iMapId, bool bWin)
    {
        // Sends a trial end report for the trial bound to iMapId: its id and a win byte; an
        // unknown map id only logs.
        stHeroShiLianInfo pInfo = CGameWorld.GetItemManager().FindShiLianByMapId(iMapId);
        if (pInfo == null)
        {
            IcLog.Log(string.Format("can't find hero shilian info for mapid={0}", iMapId));
            return;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort(977);
                cmd.WriteByte((sbyte)(ERoleCmdEx.ERoleCmdEx_HeroShiLianMessage));
                cmd.WriteShort((short)pInfo.m_iId);
                cmd.WriteByte((sbyte)(bWin ? 1 : 0));
                // The trial wait starts only if Send reports success.
                if (pNet.Send(cmd))
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeShiLian);
            }
        }
    }
    //任务完成条件判断
    public bool CheckIsFinishedUI(IcTask pTask)
    {
        // Decides whether a UI-type task is complete from the first kill entry's id, so
        // pTask.m_killTasks must hold at least one entry; unknown ids give false.
        if (pTask == null)
            return false;
        switch (pTask.m_killTasks[0].m_killId)
        {
            case (int)EOpenUIType.EOpenUIType_BeiZhan://布阵
                {
                    // Slots 1 and 2 are checked; slot 0 is skipped.
                    for (int i = 1; i < 3; i++)//排除主角
                    {
                        if (m_zhenServants[i] != null)
                            return true;
                    }
                    return false;
                }
            case (int)EOpenUIType.EOpenUIType_UseItem://使用道具
                {
                    foreach (IcRole i in this.m_servants.Values)
                    {
                        if (i == null)
                            continue;
                        // Only servant-type roles count for the item case, while the strengthen
                        // case accepts any role type.
                        if (i.GetPlayerType() == ERoleType.EROLE_SERVANT && i.IsHaveItem())
                            return true;
                    }
                    return false;
                }
            case (int)EOpenUIType.EOpenUIType_StrengtuItem://强化装备
                {
                    foreach (IcRole i in this.m_servants.Values)
                    {
                        if (i == null)
                            continue;
                        if (i.IsStrengthItem())
                            return true;
                    }
                    return false;
                }
            default:
                break;
        }
        return false;
    }
    public bool GetStarEventDefault(stStarEvent pInfo)
    {
        // m_iDefault below 1 means false, exactly 1 means true, and larger values decide by the
        // event type below.
        if (pInfo == null)
            return false;
        if (pInfo.m_iDefault < 1)
            return false;
        else if (pInfo.m_iDefault == 1)
            return true;
        switch (pInfo.m_eType)
        {
            case eStarEventType.EventHeroZhen://id阵上英雄
                {
                    // Looks through the main role's fight list for a servant whose type id equals
                    // m_iValue1.
                    int iMax = CGameWorld.MainRole().GetFightServantCount();
                    for (int i = 0; i < iMax; i++)
                    {
                        IcRole pRole = CGameWorld.MainRole().GetFightServant(i);
                        if (pRole != null && pRole.GetTypeId() == pInfo.m_iValue1)
                            return true;
                    }
                    return false;
                }
            case eStarEventType.EventUseHero://指定位置英雄出战
                {
                    // Compares each fight servant's fight position, as an int, with m_iValue1.
                    for (int i = 0; i < m_fightServants.Count; i++)
                    {
                        IcRole pRole = m_fightServants[i];
                        if (pRole != null && (int)pRole.GetFightPosition() == pInfo.m_iValue1)
                            return true;
                    }
                    return false;
                }
            default:
                break;
        }
        return false;
    }
    public CBaseCreature FindServantByItemId(int ioId)
    {
        // Returns the first servant whose equipment box holds the item id; dictionary order
        // decides which one if several match.
        foreach (KeyValuePair<long, IcRole> KeyValue in m_servants)
        {
            if (KeyValue.Value == null)
                continue;
            if (KeyValue.Value.GetEquipBox().FindPetItemById(ioId) != null)
            {
                return KeyValue.Value;
            }
        }
        return null;
    }
    //赐福宠物
    public bool SendQiYuan(int iTypeId, bool bGem)
    {
        // Only validates a QiYuan request and shows a message on failure; nothing is sent here,
        // SendQiYuanToServer does the sending.
        IcPlayer pPlayer = CGameWorld.MainRole();
        CBaseCreature pTemp = pPlayer.FindServantByTypeId(iTypeId);
        if (pTemp == null)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Servant);
            return false;
        }
        // The Time_Act save attribute packs two values: for 12345, 12345 % 100 / 10 gives 4 as the
        // count and 12345 / 100 gives 123 as the type id in progress.
        int iData = pPlayer.GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Time_Act);
        int iTemp2 = iData % 100 / 10;//祈愿次数
        // The daily limit of 3 applies only to non-gem requests.
        if (iTemp2 >= 3 && !bGem)//超过当日次数上限，且非元宝祈愿
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_DayNoNum);
            return false;
        }
        int iTempId = iData / 100;//谁正在祈愿
        // A type id of 0 means nothing is in progress, so any servant may start.
        if (iTempId > 0 && iTempId != iTypeId)
        {
            IcMessageQueue.PushMessage("不是当前正在祈愿的英雄！");
            return false;
        }
          // Any time left on the QiYuan countdown blocks the request, gem or not.
          int nDownTime = pPlayer.GetPlayerDownTime(EPlayerTime.EPlayerTime_QiYuan);
          if (nDownTime > 0)
          {
              Language.ShowToClientMsg(EToClientMsg.Msg_Err_Time);
              return false;
          }
        return true;
    }
    /// <summary>
    /// Gem requests need at least 50 VIP money and no GemQiYuan save state; other requests need the
    /// QiYuan countdown to have run out. On success it sends the type id and a gem byte and starts
    /// the activity wait.
    /// </summary>
    public bool SendQiYuanToServer(int iTypeId, bool bGem)
    {
        IcPlayer pPlayer = CGameWorld.MainRole();
        if (bGem)
        {
            // TryUseVipMoney only checks the balance; nothing is deducted locally, the server's
            // reply carries the new balance.
            if (!pPlayer.TryUseVipMoney(50))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
                return false;
            }
            if (pPlayer.IsSaveState(ESaveAttrStateType.ESaveAttrState_GemQiYuan))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_AlreadyCard);
                return false;
            }
        }
        else
        {
            int nDownTime = pPlayer.GetPlayerDownTime(EPlayerTime.EPlayerTime_QiYuan);
            if (nDownTime > 0)
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_Time);
                return false;
            }
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort((short)ECmdGroup.ECmdGroup_Act);
                cmd.WriteByte((sbyte)(ERoleTypeEx.ERoleTypeSub_qiyuan));
                cmd.WriteShort((short)iTypeId);
                cmd.WriteByte((sbyte)(bGem ? 1 : 0));
                pNet.Send(cmd);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeActivity);
                return true;
            }
        }
        return true;
    }
     //vip点生成
    public void SetVipMoney(int inum)
    {
        // Stores the balance, turning negative input into 0.
        m_iVipMenoy = inum;
        if (m_iVipMenoy < 0)
            m_iVipMenoy = 0;
    }
    public void AddVipMoney(int inum)
    {
        // Adds a signed amount; a result below zero becomes 0.
        m_iVipMenoy += inum;
        if (m_iVipMenoy < 0)
            m_iVipMenoy = 0;
    }
    public int GetVipMoney()
    {
        return m_iVipMenoy;
    }
    public bool TryUseVipMoney(int inum)
    {
        // Only checks: returns true when inum is positive and the balance covers it, without
        // deducting.
        if (inum <= 0)
            return false;
        if (m_iVipMenoy < inum)
            return false;
        return true;
    }
    public bool TryUseTongBan(int inum)
    {
        // Same check against save attribute slot 0, which UpdateSaveAttr also treats as the
        // Tongban value.
        if (inum <= 0)
            return false;
        if (m_saveAttr[0] < inum)
            return false;
        return true;
    }
    //用户信息
    public bool ReadValue(CG_CmdPacket cmd)
    {
        // Reads exactly 48 ints in index order, so the packet must carry all 48; m_iPlayerVar must
        // be allocated first.
        for (int i = 0; i < 48; i++)
        {
            m_iPlayerVar[i] = cmd.ReadInt();
        }

        return true;
    }
    public bool ReadClearValue(CG_CmdPacket cmd)
    {
        // Refreshes only indices 24 to 31, eight ints, leaving the rest as they were.
        for (int i = 24; i < (32); i++)
        {
            m_iPlayerVar[i] = cmd.ReadInt();
        }

        return true;
    }
    public bool UpdateValue(CG_CmdPacket cmd)
    {
        // The index arrives as a signed byte and is range-checked before the value is read and
        // stored.
        int index = cmd.ReadSByte();
        if (index < 0 || index >= 48)
            return false;

        int value = cmd.ReadInt();
        m_iPlayerVar[index] = value;

        return true;
    }
    public void SetPlayerVar(int index, int v)
    {
        // Out-of-range indices are ignored without error.
        if (index < 0 || index >= 48)
            return;
        m_iPlayerVar[index] = v;
    }
    public int GetPlayerVar(int index)
    {
        // Returns -1 for an index outside 0 to 47.
        if (index < 0 || index >= 48)
            return -1;

        return m_iPlayerVar[index];
    }
    public bool IsPlayerVar(int index, int v)
    {
        // True when v shares any bit with the variable; v of 0 always gives false.
        if (index < 0 || index >= 48)
            return false;
        int check = v & m_iPlayerVar[index];
        if (check == 0)
            return false;
        return true;
    }
    public int GetCheckAttr_Dec(int idx, int iDecIndex)
    {
        // Returns the decimal digit at position iDecIndex: for 4721 and iDecIndex 2, 4721 / 100 =
        // 47 and 47 % 10 = 7.
        int iData = GetPlayerVar(idx);
        int iTemp = 1;
        for (int i = 0; i < iDecIndex; i++)
            iTemp = iTemp * 10;
        return iData / iTemp % 10;
    }

    //存盘属性
    public bool UpdateSaveAttr(CG_CmdPacket cmd)
    {
        // Reads an index and a new value, stores it, then reports the change to the UI; an index
        // outside the enum range returns false.
        int index = cmd.ReadSByte();
        if (index < 0 || index >= (int)ESaveAttrIndex.ESaveAttrIndex_Max)
            return false;

        int old = m_saveAttr[index];
        int value = cmd.ReadInt();
        m_saveAttr[index] = value;


        switch (index)
        {
            case (int)ESaveAttrIndex.ESaveAttrIndex_Time_Act:
                break;
            case (int)ESaveAttrIndex.ESaveAttrIndex_Tongban:
                {
                    // A Tongban change also refreshes the money shown on the hero equipment panel
                    // when it exists.
                    if (IcCommonUIManager.Instance.HeroEquipManage)
                        IcCommonUIManager.Instance.HeroEquipManage.UpdateMoney();
                }
                break;
            default:
                break;
        }

        // Shows the difference, not the new value: from 100 to 150 it reports +50.
        IcCommonUIManager.Instance.ShowSaveAttrAdd(index, value - old);
        return true;
    }
    //玩家模块动态数据
    //请求在线时间
    public void LookDownTime(EPlayerTime iIndex)
    {
        // Asks the server for one countdown entry; an index outside the EPlayerTime range sends
        // nothing.
        if (iIndex < 0 || iIndex >= EPlayerTime.EPlayerTime_Max)
            return;
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort((short)ECmdGroup.ECmdGroup_Act);
                cmd.WriteByte((sbyte)(ERoleCmdEx.ERoleCmdEx_TIME));
                cmd.WriteByte((sbyte)(iIndex));
                pNet.Send(cmd);
            }
        }
    }
    public bool UpdateDownTime(CG_CmdPacket cmd)
    {
        // A negative index means the packet carries every entry in order, EPlayerTime_Max ints;
        // otherwise a single entry follows.
        EPlayerTime iIndex = (EPlayerTime)cmd.ReadSByte();
        if (iIndex < 0)
        {
            for (int i = 0; i < (int)EPlayerTime.EPlayerTime_Max; i++)
            {
                m_iPlayerDownTime[i] = cmd.ReadInt();
            }
        }
        else
        {
            if (iIndex >= EPlayerTime.EPlayerTime_Max)
                return false;

            int iTemp = cmd.ReadInt();
            m_iPlayerDownTime[(int)iIndex] = iTemp;
        }
        return true;
    }
    public int GetPlayerDownTime(EPlayerTime index)
    {
        if (index < 0 || index >= EPlayerTime.EPlayerTime_Max)
            return 0;
        // Seconds left until the stored end time: end 1000 and server time 940 give 60, and a time
        // already passed gives 0.
        int iTime = m_iPlayerDownTime[(int)index] - CGameWorld.GetApp().serverTime;
        if (iTime < 0)
            iTime = 0;
        return iTime;
    }
    public void SetPlayerDownTime(int index, int iValue)
    {
        // Stores the value as an absolute end time, not as seconds left.
        if (index < 0 || index >= (int)EPlayerTime.EPlayerTime_Max)
            return;


        m_iPlayerDownTime[index] = iValue;
    }
    public int GetCheckPlayerVarDec(int idx, int iDecIndex)
    {
        // Returns the base-100 pair at position iDecIndex, 0 to 3: for 12345678 and iDecIndex 1,
        // 12345678 / 100 = 123456 and 123456 % 100 = 56.
        if (iDecIndex < 0 || iDecIndex >= 4)
            return -1;

        int iData = GetPlayerVar(idx);
        int iTemp = 1;
        for (int i = 0; i < iDecIndex; i++)
            iTemp *= 100;
        return (iData / iTemp) % 100;
    }
    public int GetSaveAttr(int idx)
    {
        // No range check here; idx must lie below ESaveAttrIndex_Max or the array access throws.
        return m_saveAttr[idx];
    }
    public void SetSaveAttr(int idx, int value)
    {
        // Unchecked index, as in GetSaveAttr.
        m_saveAttr[idx] = value;
    }
    public void AddSaveAttr(int idx, int add)
    {
        // Adds to the stored value; the index is not checked.
        m_saveAttr[idx] += add;
    }
    public bool IsSaveState(ESaveAttrStateType iType)
    {
        // The enum values are bit flags tested against the State_Save save attribute; values below
        // 1 give false.
        if ((int)iType < 1)
            return false;
        return (0 != ((int)iType & m_saveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_State_Save]));
    }
    public bool SetSaveState(ESaveAttrStateType iType, bool bClear)
    {
        // With bClear the flag's bits are cleared by ANDing with the complement, otherwise ORed
        // in: 0b1011 cleared of 0b0010 becomes 0b1001.
        if ((int)iType < 1)
            return false;
        int val = (int)iType;
        if (bClear)
        {
            val = ~val;
            m_saveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_State_Save] = m_saveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_State_Save] & val;
        }
        else
        {
            m_saveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_State_Save] |= val;
        }
        return true;
    }
    //活动标识
    public bool IsHuoDongState(EHuoDongStateType iType)
    {
        // Same flag test as IsSaveState, against the Huodong_State save attribute.
        if ((int)iType < 1)
            return false;
        return (0 != ((int)iType & m_saveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Huodong_State]));
    }
    public bool SetHuoDongState(EHuoDongStateType iType, bool bClear)
    {
        // Same set and clear rules as SetSaveState, applied to Huodong_State.
        if ((int)iType < 1)
            return false;
        int val = (int)iType;
        if (bClear)
        {
            val = ~val;
            m_saveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Huodong_State] = m_saveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Huodong_State] & val;
        }
        else
        {
            m_saveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Huodong_State] |= val;
        }
        return true;
    }
    //使用次数
    public int GetUseNumByDay(EUseNumType iIndex)
    {
        // Returns the decimal digit for the given use type from the UseNum save attribute; an
        // out-of-range type returns 9.
        if (iIndex < 0 || iIndex >= EUseNumType.Max)
            return 9;
        int iData = GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_UseNum);
        int iTemp = 1;
        for (int i = 0; i < (int)iIndex; i++)
            iTemp *= 10;
        return (iData / iTemp) % 10;
    }

    public bool IsBornServant(IcRole role)
    {
        // Compared by reference; null is never the born servant.
        if (role == null)
            return false;
        if (role == m_bornServant)
            return true;
        return false;
    }
    public bool IsAssistFightServant(IcRole role)
    {
        if (role == null)
            return false;
        // A fight servant counts as assisting only when it is not the current fight role.
        if (role != CGameWorld.FightRole() && IsFightServant(role))
            return true;
        return false;
    }
    /// <summary>
    /// Revives every fight servant, then in normal client dungeon maps teleports each one other
    /// than the fight role to a random point near it, so they regroup after revival.
    /// </summary>
    public void ResurrectAll()
    {
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            IcRole pServant = m_fightServants[i];
            if (pServant != null)
                pServant.OnResurrectNew();
        }

        if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsNormalClientDungeonMap())
        {
            for (int i = 0; i < m_fightServants.Count; i++)
            {
                IcRole pServant = m_fightServants[i];
                if (pServant != null && pServant != CGameWorld.FightRole())
                {
                    Vector3 pos = CGameWorld.FightRole().CalcRandomPositionNearby(false);
                    pServant.TelePort(pos);
                }
            }
        }
    }
    /// <summary>
    /// Places and enables every fight servant except the fight role, runs init on each and
    /// subscribes onLoaded to its load event.
    /// </summary>
    public void EnableAssistFightServant(Action<IcRole> init, IcRole.OnLoaded onLoaded)
    {
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            IcRole pServant = m_fightServants[i];
            if (pServant != null && pServant != CGameWorld.FightRole())
            {
                // The second argument is true only for list index 1, so the second fight servant
                // gets its own position.
                pServant.m_initPosition = CGameWorld.FightRole().CalcAssistPosition(true,i==1);
                pServant.Enable();
                if (init != null)
                    init(pServant);
                // The handler is added with +=, so calling this again subscribes it again.
                if (onLoaded != null)
                    pServant.OnRoleLoaded += onLoaded;
            }
        }
    }
    //天梯
    public void EnableAssistArenaTowerServant(Vector3 bornpoint, Quaternion rotation, Action<IcRole> init, IcRole.OnLoaded onLoaded)
    {
        // With an odd number of fight servants the first placement starts on the right; unlike
        // EnableAssistFightServant, the fight role is included here.
        bool rightfirst = (m_fightServants.Count % 2) == 1;
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            IcRole pServant = m_fightServants[i];
            if (pServant != null)
            {
                pServant.m_initPosition = (IcArenaTower.Instance.GetRolePosition(bornpoint, true, i, rightfirst));
                pServant.m_initRotation = rotation;
                pServant.Enable();
                if (init != null)
                    init(pServant);
                if (onLoaded != null)
                    pServant.OnRoleLoaded += onLoaded;
            }
        }
    }
    //只针对僵尸boss 触发boss死亡之后，让所有英雄都去死，比较失败
    public void MakeFightServantAllDead()
    {
        // Kills every living fight servant, the fight role included; Dead is called with false.
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            IcRole pServant = m_fightServants[i];
            if (pServant != null && pServant.IsAlive())
                pServant.Dead(false);

        }
    }
    public bool IsAllFightServantDead()
    {
        // An empty list counts as all dead, and a servant that can still revive by skill counts as
        // alive.
        bool allDead = true;
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            IcRole pServant = m_fightServants[i];
            if (pServant != null)
            {
                if (pServant.IsAlive() || pServant.CanReliveViaSkill())
                {
                    allDead = false;
                    break;
                }
            }
        }
        return allDead;
    }
    public sbyte GetFightServantDeadNum()
    {
        // Counts non-null fight servants that are not alive.
        sbyte num = 0;
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            IcRole pServant = m_fightServants[i];
            if (pServant != null && !pServant.IsAlive())
                ++num;
        }
        return num;
    }
    //自动战斗设置
    public void SetFightServantAutoFight(bool enable)
    {
        // Applies the auto-fight setting to every fight servant, dead ones included, unlike
        // SetAutoFightServant.
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            IcRole pServant = m_fightServants[i];
            if (pServant != null)
                pServant.SetAutoFight(enable);
        }
    }
    //更新英雄的跟随目标
    public void UpdateFollowTarget()
    {
        // Points every fight servant except the fight role at the fight role; nothing happens
        // without a fight role.
        IcRole pMainRole = CGameWorld.FightRole();
        if (pMainRole == null)
            return;
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            IcRole pServant = m_fightServants[i];
            if (pServant != null && pServant != pMainRole)
                pServant.SetFollowTarget(pMainRole);
        }
    }
    //清空待命状态
    public void ClearAllServantDayState()
    {
        // Resets every servant's day state to 0.
        foreach (var role in m_servants.Values)
        {
            if (role != null)
                role.m_iDayState = 0;
        }
    }
    public Dictionary<long, IcRole> GetAllServant()
    {
        // Returns the field itself, so changes made through it bypass AddServant and
        // RemoveServant.
        return m_servants;
    }
    public List<IcRole> GetAllServantListNoZhen()
    {
        List<IcRole> roleList = new List<IcRole>();
        foreach (var role in m_servants.Values)
        {
            // An m_iZhenIndex below 0 means the role is not in the formation.
            if (role != null && role.m_iZhenIndex < 0)
                roleList.Add(role);
        }
        return roleList;
    }
    public int GetServantCount()
    {
        return m_servants.Count;
    }
    public List<IcRole> GetShiLianServant(int iType)
    {
        List<IcRole> pList = new List<IcRole>();
        // Type ids outside the enum range return an empty list.
        if (iType < 0 || iType >= (int)eHeroFubenType.HeroFubenType_Max)
            return pList;
        if (iType < (int)eHeroFubenType.HeroFubenType_BaojiThree)
        {
            foreach (var role in m_servants.Values)
            {
                // Below BaojiThree a servant matches when its FuBen attribute equals the type plus
                // one, so type 0 matches FuBen 1.
                if (role != null && role.GetAttr((int)EThingAttr.EThingAttr_FuBen) == (iType + 1))
                    pList.Add(role);
            }
        }
        else
        {
            foreach (var role in m_servants.Values)
            {
                // From BaojiThree up every type returns the same set: servants whose FLAG equals
                // ERoleType_Hero812.
                if (role != null && role.GetAttr((int)IPD.FLAG) == (int)ERoleTypeEvil.ERoleType_Hero812)
                    pList.Add(role);
            }
        }
        return pList;
    }
    public IcRole GetZhenServant(int idx)
    {
        // Returns null for an index outside the formation range.
        if (idx < 0 || idx >= CFormation.MAX_POS_NUM)
            return null;
        return m_zhenServants[idx];
    }
    public bool IsHasExistServant(IcRole role, int fightIndex, int helpIndex)
    {
        // True if another formation or helper slot already holds the same type id, not counting
        // slots fightIndex and helpIndex, or if role shares the main role's servant type id while
        // any slot is occupied.
        if (role == null)
            return false;

        // Loops FIGHT_SERVANT_COUNT entries of both arrays.
        for (int i = 0; i < CRoleDefine.FIGHT_SERVANT_COUNT; i++)
        {
            if (m_zhenServants[i] != null)
            {
                if ((role.GetTypeId() == m_zhenServants[i].GetTypeId()) && i != fightIndex)
                    return true;
                else if (IsHasSameCreateRole(role))
                    return true;
            }
            if (m_pHelpServant[i] != null)
            {
                if ((role.GetTypeId() == m_pHelpServant[i].GetTypeId()) && i != helpIndex)
                    return true;
                else if (IsHasSameCreateRole(role))
                    return true;
            }
        }
        return false;
    }
    private bool IsHasSameCreateRole(CBaseCreature role)
    {
        if (role == null)
            return false;

        // Compares role's type id with the main role's servant type id.
        return CGameWorld.MainRole().GetServantTypeId() == role.GetTypeId();
    }
    public bool IsHasFenJieServant()
    {
        // True if some servant is neither in the formation nor a helper, looking up helpers by
        // data id.
        foreach (KeyValuePair<long, IcRole> KeyValue in m_servants)
        {
            if (!IsZhenServant(KeyValue.Value) && !IsHasHelpServant(KeyValue.Value.m_iDataId))
                return true;
        }
        return false;
    }
    //判断是否是上阵英雄
    public bool IsFightServant(CBaseCreature role)
    {
        // Reference match against the fight list.
        if (role == null)
            return false;

        for (int i = 0; i < m_fightServants.Count; i++)
        {
            if (role == m_fightServants[i])
                return true;
        }

        return false;
    }
    //判断是否是布阵英雄
    public bool IsZhenServant(CBaseCreature role)
    {
        // Reference match against every formation slot.
        if (role == null)
            return false;

        for (int i = 0; i < CFormation.MAX_POS_NUM; i++)
        {
            if (role == m_zhenServants[i])
                return true;
        }
        return false;
    }
    //判断是否是布阵的英雄
    public bool IsZhenServant(int typeId)
    {
        // Type-id match against every formation slot, empty slots skipped.
        for (int i = 0; i < CFormation.MAX_POS_NUM; i++)
        {
            if (m_zhenServants[i] != null && m_zhenServants[i].GetTypeId() == typeId)
                return true;
        }
        return false;
    }
    public void UpLineHp(CG_CmdPacket pPacket)
    {
        // Reads one HP int per formation slot even when the slot is empty, so the packet stays
        // aligned; values of 0 or below leave HP unchanged.
        if (pPacket != null)
        {
            for (int i = 0; i < CFormation.MAX_POS_NUM; i++)
            {
                int hp = pPacket.ReadInt();
                if (m_zhenServants[i] != null)
                {
                    if (hp > 0)
                        m_zhenServants[i].SetAttr((int)IPD.HP, hp);
                }
            }
        }
    }
    //布阵英雄数量
    public bool IsFullZhenServant()
    {
        // True only when every formation slot is occupied.
        for (int i = 0; i < CFormation.MAX_POS_NUM; i++)
        {
            if (m_zhenServants[i] == null)
                return false;
        }
        return true;
    }
    public bool CanAddZhenServant()
    {
        // Checks only as many slots as there are servants: with 2 servants only slots 0 and 1 are
        // looked at.
        int iMax = GetServantCount();
        for (int i = 0; i < CRoleDefine.FIGHT_SERVANT_COUNT && i < iMax; i++)
        {

            if (m_zhenServants[i] == null)
                return true;
        }
        return false;
    }
    public bool CanAddZhuZhanServant()
    {
        // Requires level 40, no current ZhuZhan role and more than 3 servants.
        if (CGameWorld.MainRole().GetLevel() < 40)
        {
            return false;
        }
        else if (m_pNowZhuZhan == null)
        {
            return GetServantCount() > 3; // 当主站为空 且英雄总数大于3 亮
        }
        else
        {
            return false;  // 当主站不为空为空，暗
        }
    }
    // 我的主站
    public int MyZhuZhanServant
    {
        // Stored in PlayerPrefs, so it persists on the device across sessions; PlayerPrefs.GetInt
        // returns 0 when the key is unset, and 0 is treated as no choice.
        get { return PlayerPrefs.GetInt("myZhuZhanDataId"); }
        set { PlayerPrefs.SetInt("myZhuZhanDataId", value); }
    }
    public int GetFightServantCount()
    {
        return m_fightServants.Count;
    }
    public int GetAliveFightServantCount()
    {
        // Counts non-null fight servants that are alive.
        int liveServantCount = 0;

        for (int iIndex = 0, iCount = m_fightServants.Count; iIndex < iCount; iIndex++)
        {
            IcRole pServant = m_fightServants[iIndex];
            if (pServant != null && pServant.IsAlive())
            {
                liveServantCount++;
            }
        }

        return liveServantCount;
    }
    public int GetFightPositionServantCount(eFightPosition fp, bool alive = true)
    {
        // With alive false, dead servants in the position are counted too.
        int num = 0;
        for (int iIndex = 0, iCount = m_fightServants.Count; iIndex < iCount; iIndex++)
        {
            IcRole pServant = m_fightServants[iIndex];
            if (pServant != null && (!alive || pServant.IsAlive()) && pServant.GetFightPosition() == fp)
            {
                ++num;
            }
        }
        return num;
    }
    public IcRole GetFightPositionServant(eFightPosition fp, bool alive = true)
    {
        // Returns the first match in list order, unlike GetFightPosition, which picks the one with
        // the most HP.
        for (int iIndex = 0, iCount = m_fightServants.Count; iIndex < iCount; iIndex++)
        {
            IcRole p = m_fightServants[iIndex];
            if (p != null && p.GetFightPosition() == fp)
            {
                if (!alive || p.IsAlive())
                    return p;
            }
        }
        return null;
    }
    public IcRole RemoveZhenServant(int idx, bool bReconnect = false)
    {
        // Empties a formation slot and returns its former occupant, or null for an invalid or
        // empty slot.
        if (idx < 0 || idx >= CFormation.MAX_POS_NUM)
            return null;
        IcRole role = m_zhenServants[idx];
        if (role != null)
        {
            // The role's index is reset and, unless reconnecting, the helper bonus for the slot is
            // removed from it.
            role.m_iZhenIndex = -1;
            if (!bReconnect)
                InitOneHelpJiang(idx, false);
        }
        m_zhenServants[idx] = null;
        return role;
    }
    /// <summary>
    /// Places role in slot idx, or empties the slot when role is null, keeping m_iZhenIndex and
    /// helper bonuses in step.
    /// </summary>
    public void SetZhenServant(int idx, IcRole role, bool bReconnect = false)
    {
        if (idx < 0 || idx >= CFormation.MAX_POS_NUM)
            return;

        // Placing the role already in the slot, or null into an empty slot, does nothing.
        if (m_zhenServants[idx] == role)
            return;

        // 保护master 不要再移动位置了
        if (role != null && role.m_iHelpIndex >= 0 && role.m_iHelpIndex < CRoleDefine.FIGHT_SERVANT_COUNT && !GetServantJiang(role.m_iHelpIndex))
            return;

        // The old occupant is removed first so its helper bonus is taken off before the new role
        // gets one.
        if (m_zhenServants[idx] != null)
            RemoveZhenServant(idx, bReconnect);

        if (role != null)
        {
            // Clears the role's previous slot so it never sits in two slots at once.
            if (role.m_iZhenIndex >= 0 && role.m_iZhenIndex < CFormation.MAX_POS_NUM)
                m_zhenServants[role.m_iZhenIndex] = null;

            role.m_iZhenIndex = idx;

            m_zhenServants[idx] = role;

            // On reconnect the helper bonus is not applied here.
            if (!bReconnect)
                InitOneHelpJiang(idx, true);
        }
    }


    /// <summary>
    /// Returns the role last set by SetBornServant, InitBornServant or AddServant; RemoveServant
    /// and ClearAllServant reset it to null.
    /// </summary>
    public IcRole GetBornServant()
    {
        return m_bornServant;
    }

    public void SetBornServant(IcRole role)
    {
        m_bornServant = role;
    }
    /// <summary>
    /// Adds role under its id after removing any servant with the same id and any servants of the
    /// same born type, then resets its formation index to -1.
    /// </summary>
    public void AddServant(IcRole role)
    {
        if (role != null)
        {
            long roleId = role.m_iId;

            if (m_servants.ContainsKey(roleId))
                RemoveServant(m_servants[roleId]);
            if (null != FindServantByTypeId(role.GetTypeId()))
                RemoveServantByTypeId(role);

            m_servants.Add(roleId, role);


            // The role becomes the born servant only while online and when its data id matches the
            // stored born servant data id.
            if (CGameWorld.IsGameOnline() && m_iBornServantDataId != 0 && m_iBornServantDataId == role.m_iDataId)
                SetBornServant(role);



            role.m_iZhenIndex = -1;
        }
    }
    /// <summary>
    /// Like GetServantList but returns an empty list when the assistant-upgrade panel is absent and
    /// skips data ids that panel has selected.
    /// </summary>
    public List<IcRole> GetServantListByMDateId(bool bSort = false, bool bNoFight = false)
    {
        List<IcRole> pList = new List<IcRole>();

        if (IcCommonUIManager.Instance.AssistantUpUIManage == null) return pList;
        foreach (KeyValuePair<long, IcRole> KeyValue in m_servants)
        {
            // Only servant-type roles are kept; with bNoFight, roles in the formation are dropped.
            if (KeyValue.Value.GetPlayerType() == ERoleType.EROLE_SERVANT)
            {
                if (bNoFight && KeyValue.Value.m_iZhenIndex >= 0)//check if zhen
                    continue;
                if (IcCommonUIManager.Instance.AssistantUpUIManage.m_SelHeroid.Contains(KeyValue.Value.m_iDataId))
                    continue;
                pList.Add(KeyValue.Value);
            }
        }
        if (bSort)
            pList.Sort(Compare);
        return pList;

    }
    /// <summary>
    /// Servant-type roles, optionally without formation roles and optionally sorted by Compare.
    /// </summary>
    public List<IcRole> GetServantList(bool bSort = false, bool bNoFight = false)
    {
        List<IcRole> pList = new List<IcRole>();
        foreach (KeyValuePair<long, IcRole> KeyValue in m_servants)
        {
            if (KeyValue.Value.GetPlayerType() == ERoleType.EROLE_SERVANT)
            {
                if (bNoFight && KeyValue.Value.m_iZhenIndex >= 0)//check if zhen
                    continue;
                pList.Add(KeyValue.Value);
            }
        }
        if (bSort)
            pList.Sort(Compare);
        return pList;
    }
    /// <summary>
    /// Every dictionary value of any type, optionally sorted by Compare.
    /// </summary>
    public List<IcRole> GetServantRoleList(bool bSort = false)
    {
        List<IcRole> Roles = new List<IcRole>();
        foreach (KeyValuePair<long, IcRole> KeyValue in m_servants)
        {
            Roles.Add(KeyValue.Value);
        }
        if (bSort)
            Roles.Sort(Compare);
        return Roles;
    }
    /// <summary>
    /// Sort order: nulls first, then higher LEVEL first, then higher FLAG first; level 30 against
    /// 25 returns -1, so the level-30 role comes first.
    /// </summary>
    private static int Compare(CBaseCreature x, CBaseCreature y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (y == null)
            {
                return 1;
            }
            else
            {
                int num = x.GetAttr((int)IPD.LEVEL);
                int num2 = y.GetAttr((int)IPD.LEVEL);
                if (num > num2)
                {
                    return -1;
                }
                if (num < num2)
                {
                    return 1;
                }
                int num3 = x.GetAttr((int)IPD.FLAG);
                int num4 = y.GetAttr((int)IPD.FLAG);
                if (num3 > num4)
                {
                    return -1;
                }
                if (num3 < num4)
                {
                    return 1;
                }
                return 0;
            }
        }
    }
    /// <summary>
    /// Same count as GetServantCount.
    /// </summary>
    public int GetServantListCount()
    {
        return m_servants.Count;
    }
    //英雄列表
    public List<IcRole> GetServantListByLvl(int iLvl = 0)
    {
        // Returns formation roles at level iLvl or higher first, then the other servants by
        // Compare, with the saved ZhuZhan servant moved to just after the formation roles.
        List<IcRole> pFriends = CGameWorld.MainRole().GetServantRoleList(true);
        int fuzhu = 0;
        List<IcRole> pArmySorts = new List<IcRole>();
        for (int i = 0; i < CRoleDefine.FIGHT_SERVANT_COUNT; i++)
        {
            IcRole pServant = CGameWorld.MainRole().GetZhenServant(i);
            // LEVEL > iLvl - 1 is the same as LEVEL >= iLvl.
            if (pServant != null && pServant.GetAttr((int)(IPD.LEVEL)) > iLvl - 1)
            {
                pArmySorts.Add(pServant);
                fuzhu++;
            }
        }
        int pMydataId = CGameWorld.MainRole().MyZhuZhanServant;
        for (int i = 0, count = pFriends.Count; i < count; i++)
        {
            if (CGameWorld.MainRole().IsZhenServant(pFriends[i]))
                continue;
            if (pFriends[i].GetAttr((int)IPD.LEVEL) < iLvl)
                continue;
            // With 3 formation roles the saved ZhuZhan servant is inserted at index 3; fuzhu then
            // becomes -1 so this happens once.
            if (fuzhu >= 0 && pMydataId != 0 && pFriends[i].m_iDataId == pMydataId)
            {
                pArmySorts.Insert(fuzhu, pFriends[i]);
                fuzhu = -1;
            }
            else
            {
                pArmySorts.Add(pFriends[i]);
            }
        }
        return pArmySorts;
    }

    /// <summary>
    /// 只得到用于佣兵的（除去已经上阵的英雄）,用在申请佣兵
    /// </summary>
    /// <returns></returns>
    public List<IcRole> GetGuildYongBingList()
    {
        // Keeps roles from GetServantListByLvl(0) that are not already registered as the player's
        // mercenaries; formation roles are included.
        List<IcRole> needList = new List<IcRole>();
        List<IcRole> haveList = new List<IcRole>();
        haveList = GetServantListByLvl(0);
        for (int i = 0; i < haveList.Count; i++)
        {
            if (!IsContainMecenary(haveList[i]))
            {
                needList.Add(haveList[i]);
            }
        }
        return needList;
    }
    /// <summary>
    /// 是否包含该英雄（防止重复申请）
    /// </summary>
    /// <returns></returns>
    private bool IsContainMecenary(IcRole role)
    {
        // Matches by data id against the guild manager's mercenary list.
        List<stGuildMecenary> haveList = CGameWorld.GetGuildDataManage().GetmyAllMecenary();
        for (int i = 0; i < haveList.Count; i++)
        {
            if (role.m_iDataId == haveList[i].m_iDataId)
            {
                return true;
            }
        }
        return false;
    }
    //返回CBaseCreature
    public List<CBaseCreature> GetBasecreatureListByLvl()
    {
        // Formation roles first, then every other servant by Compare, with no level filter.
        List<IcRole> pFriends = CGameWorld.MainRole().GetServantRoleList(true);
        List<CBaseCreature> pArmySorts = new List<CBaseCreature>();
        for (int i = 0; i < CRoleDefine.FIGHT_SERVANT_COUNT; i++)
        {
            IcRole pServant = CGameWorld.MainRole().GetZhenServant(i);
            if (pServant != null)
                pArmySorts.Add(pServant);
        }
        for (int i = 0, count = pFriends.Count; i < count; i++)
        {
            if (!CGameWorld.MainRole().IsZhenServant(pFriends[i]))
                pArmySorts.Add(pFriends[i]);
        }
        return pArmySorts;
    }
    /// <summary>
    /// Rebuilds pList in place from the role manager's template list: formation roles, then owned
    /// unplaced servants by Compare, then templates with no owned servant sorted by
    /// CDebrisManage.CompareByDebris. Returns the number of owned entries.
    /// </summary>
    public int GetServantListByAttr(out List<IcRoleInfo> pList)
    {
        IcPlayer pPlayer = CGameWorld.MainRole();
        pList = CGameWorld.GetRoleManager().GetServantListByMetire(0);
        List<CBaseCreature> pServants = new List<CBaseCreature>();
        List<IcRoleInfo> pDebrisList = new List<IcRoleInfo>();
        CBaseCreature pTempRole = null;
        for (int i = 0; i < pList.Count; i++)
        {
            pTempRole = pPlayer.FindServantByTypeId(pList[i].GetTypeId());
            if (pTempRole != null)
            {
                // Owned roles in the formation are left out here and inserted at the front below.
                if (pTempRole.m_iZhenIndex < 0)
                {
                    pServants.Add(pTempRole);
                }
            }
            else
                pDebrisList.Add(pList[i]);
        }
        pServants.Sort(Compare); //先排好上阵英雄后的英雄队列

        pDebrisList.Sort(CDebrisManage.CompareByDebris);
        {
            int zhenCount = 0;
            for (int i = 0; i < CRoleDefine.FIGHT_SERVANT_COUNT; i++)
            {
                pTempRole = pPlayer.GetZhenServant(i);
                if (pTempRole != null)
                {
                    // Inserting at a rising index keeps formation roles in slot order ahead of the
                    // sorted ones.
                    pServants.Insert(zhenCount, pTempRole);//余下的英雄按照战斗力插入上阵英雄后的英雄队列
                    zhenCount++;
                }
            }
        }
        pList.Clear();
        for (int i = 0; i < pServants.Count; i++)
        {
            // A role without role info is dropped from the output but still counted in the return
            // value.
            if (pServants[i] != null && pServants[i].GetRoleInfo() != null)
                pList.Add(pServants[i].GetRoleInfo());
        }
        for (int i = 0; i < pDebrisList.Count; i++)
        {
            pList.Add(pDebrisList[i]);
        }
        return pServants.Count;
    }
    /// <summary>
    /// Dictionary lookup by role id; null when absent.
    /// </summary>
    public IcRole GetServant(long roleId)
    {
        @IcRole ret = null;
        m_servants.TryGetValue(roleId, out ret);
        return ret;
    }
    /// <summary>
    /// Linear search by data id; first match in dictionary order.
    /// </summary>
    public IcRole GetServantByDataId(int dataId)
    {
        foreach (KeyValuePair<long, IcRole> KeyValue in m_servants)
        {
            if (KeyValue.Value != null && KeyValue.Value.m_iDataId == dataId)
                return KeyValue.Value;
        }
        return null;
    }
    public IcRole FindServantByTypeId(int iTypeId)
    {
        // Type ids 1001 to 1003 are shifted by 210 before matching, so 1002 is looked up as 1212.
        if (1001 <= iTypeId && iTypeId <= 1003)
            iTypeId += 210;
        foreach (KeyValuePair<long, IcRole> KeyValue in m_servants)
        {
            // Matches on GetServantTypeId, not GetTypeId.
            if (KeyValue.Value != null && KeyValue.Value.GetServantTypeId() == iTypeId)
                return KeyValue.Value;
        }
        return null;
    }
    /// <summary>
    /// Clears the born servant if it is this role, empties its formation slot through
    /// SetZhenServant, then removes it by id.
    /// </summary>
    public void RemoveServant(IcRole role)
    {
        if (role != null)
        {
            if (role == m_bornServant)
                m_bornServant = null;
            // With m_iZhenIndex of -1, SetZhenServant returns at once, so roles outside the
            // formation pass through.
            SetZhenServant(role.m_iZhenIndex, null);
            role.m_iZhenIndex = -1;
            m_servants.Remove(role.GetId());
        }
    }
    /// <summary>
    /// Removes every servant sharing role's born type id, role itself included, after the same
    /// born-servant and formation cleanup as RemoveServant.
    /// </summary>
    public void RemoveServantByTypeId(IcRole role)
    {
        if (role != null)
        {
            if (role == m_bornServant)
                m_bornServant = null;
            SetZhenServant(role.m_iZhenIndex, null);
            role.m_iZhenIndex = -1;
            // Ids are collected first because a Dictionary cannot be changed while it is being
            // enumerated.
            List<long> removeIds = new List<long>();
            foreach (KeyValuePair<long, IcRole> KeyValue in m_servants)
            {
                if (KeyValue.Value != null && KeyValue.Value.m_iBornTypeId == role.m_iBornTypeId)
                    removeIds.Add(KeyValue.Value.GetId());
            }
            for (int i = 0; i < removeIds.Count; i++)
                m_servants.Remove(removeIds[i]);
        }
    }
    /// <summary>
    /// Looks the role up by id and removes it with RemoveServant, returning the removed role or
    /// null.
    /// </summary>
    public IcRole RemoveServant(int iRoleId)
    {
        IcRole role = null;
        if (m_servants.TryGetValue(iRoleId, out role))
        {
            RemoveServant(role);
            return role;
        }
        return null;
    }
    public bool IsServant(IcRole role)
    {
        if (role != null)
        {
            // Membership by role id.
            return m_servants.ContainsKey(role.GetId());
        }
        return false;
    }
    public bool IsServant(int iDataid)
    {
        // Membership by data id, linear search.
        foreach (KeyValuePair<long, IcRole> KeyValue in m_servants)
        {
            if (KeyValue.Value != null && KeyValue.Value.m_iDataId == iDataid)
                return true;
        }
        return false;
    }
    public void ClearAll()
    {
        // Resets guild, rank and save attribute state, then drops all servants.
        ClearInfo();
        ClearAllServant();
    }
    void ClearInfo()
    {
        m_iGuildId = 0;
        m_iEnemyGuildId = 0;
        guildName = string.Empty;
        m_iGuildZhiWei = 0;
        m_iGuildQiZhi = 0;
        m_iJunXianId = 0;
        m_iZhenIndex = -1;
        m_saveAttr = null;
        // A fresh zeroed array of ESaveAttrIndex_Max entries, so GetSaveAttr returns 0 until the
        // server sends values.
        m_saveAttr = new int[(int)ESaveAttrIndex.ESaveAttrIndex_Max];
    }
    void ClearAllServant()
    {
        // The fight list and the current ZhuZhan role are not touched here.
        m_bornServant = null;
        m_servants.Clear();
        for (int i = 0; i < CRoleDefine.FIGHT_SERVANT_COUNT; i++)
        {
            m_zhenServants[i] = null;
            m_pHelpServant[i] = null;
        }
    }
    public void CopySnapShotToServants()
    {
        // Copies this player's server position to every servant, then this player's HP to the
        // fight role, which must exist.
        foreach (IcRole servant in m_servants.Values)
        {
            if (servant != null)
            {
                servant.m_serverPositionX = this.m_serverPositionX;
                servant.m_serverPositionZ = this.m_serverPositionZ;
            }
        }
        int hp = GetAttr((int)IPD.HP);
        CGameWorld.FightRole().SetAttr((int)IPD.HP, hp);
    }
    //后续初始化工作
    public IcRole InitBornServant() // 副本初始化调用
    {
        // Creates a servant of this player's own type id with a fresh id, marks it born servant
        // and puts it in formation slot 0.
        long roleId = CGameWorld.GetApp().CreateId();

        IcRole bornServant = CGameWorld.GetRoleManager().CreateServant(GetTypeId(), roleId, 0);
        if (bornServant != null)
        {
            SetBornServant(bornServant); // 原生英雄
            SetZhenServant(0, bornServant); // 原生英雄在布阵第一个位置
        }
        return bornServant;
    }
    public void InitOtherFightServantForOfflineTest()
    {
        int[] offlineServants = CGameWorld.GetGameHandler().m_offlineTestServants;
        if (offlineServants == null)
            return;

        // Fills slots 1 onward from the offline test list, stopping when either the slots or the
        // list run out.
        for (int i = 1; i < m_zhenServants.Length && (i - 1) < offlineServants.Length; i++)
        {
            int servantType = offlineServants[i - 1];
            long roleId = CGameWorld.GetApp().CreateId();
            IcRole rz = CGameWorld.GetRoleManager().CreateServant(servantType, roleId, 0);
            if (rz != null)
                SetZhenServant(i, rz);
        }
    }

    public void LogServants()
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendLine(GetLogName() + " servants:");
        foreach (IcRole servant in m_servants.Values)
        {
            if (servant != null)
                builder.AppendLine(string.Format("{0} {1}", servant.GetLogName(), (m_bornServant == servant ? ", bornServant" : string.Empty)));
        }
    }
    public IcRole ChangeFightChong(int iDataId)
    {
        // Returns null when iDataId is the born servant, is not owned or is dead; otherwise asks
        // the role manager to send the change request and returns the role, while the fight list
        // is left as it is.
        if (m_bornServant != null && m_bornServant.m_iDataId == iDataId)
            return null;
        IcRole newRole = GetServantByDataId(iDataId);
        if (newRole == null)
            return null;
        if (!newRole.IsAlive())
            return null;
        CGameWorld.GetRoleManager().SendChangeFightServant(iDataId);
        return newRole;
    }
    public IcRole FindZhenServantType(int iType)
    {
        // Matches on GetServantTypeId across every formation slot.
        for (int i = 0; i < CFormation.MAX_POS_NUM; i++)
        {
            if (null != m_zhenServants[i] && m_zhenServants[i].GetServantTypeId() == iType)
                return m_zhenServants[i];
        }
        return null;
    }
    public bool AddZhenServant(IcRole pRole, int iIndex = -1)
    {
        // An index of -1 is allowed and is sent as is; it then requires a free slot.
        if (iIndex >= CFormation.MAX_POS_NUM)
            return false;

        //判断同样英雄不能同时入阵
        if (FindZhenServantType(pRole.GetTypeId()) != null)
        {
            IcMessageQueue.PushMessage(Language.Get("TextSameHero"));
            return false;
        }

        // A role already in the formation is refused.
        if (pRole.m_iZhenIndex >= 0)
            return false;
        if (iIndex < 0 && IsFullZhenServant())
            return false;
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                // Layout: short group, byte command, int data id, byte slot index.
                cmd.WriteShort((short)(ECmdGroup.ECmdGroup_Role));
                cmd.WriteByte((sbyte)ERoleCmd.ERoleCmd_ZhenClick);
                cmd.WriteInt(pRole.m_iDataId);
                cmd.WriteByte((sbyte)iIndex);
                if (pNet.Send(cmd))
                {
                    // Task checks run only for slot indices above 1; if the placed role was the
                    // ZhuZhan choice, that choice is cleared locally and in PlayerPrefs.
                    if (iIndex > 1)
                        CGameWorld.GetTaskManager().CheckFinishedUITask();
                    if (m_pNowZhuZhan == pRole)
                    {
                        MyZhuZhanServant = 0;
                        m_pNowZhuZhan = null;
                    }
                    return true;
                }
            }
        }
        return false;
    }
    public bool SendRemoveZhenServant(sbyte iIndex)
    {
        // Sends nothing for an empty or invalid slot; otherwise returns the result of Send.
        if (CGameWorld.MainRole().GetZhenServant(iIndex) == null)
            return false;
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort((short)(ECmdGroup.ECmdGroup_Role));
                cmd.WriteByte((sbyte)(ERoleCmd.ERoleCmd_ZhenClickNo));
                cmd.WriteByte(iIndex);
                return pNet.Send(cmd);
            }
        }
        return false;
    }
    public List<IcRole> GetServantListByTypeId(int iTypeId)
    {
        // Matches on GetTypeId, unlike FindServantByTypeId.
        List<IcRole> retList = new List<IcRole>();
        foreach (KeyValuePair<long, IcRole> KeyValue in m_servants)
        {
            if (KeyValue.Value != null && KeyValue.Value.GetTypeId() == iTypeId)
                retList.Add(KeyValue.Value);
        }
        return retList;
    }
    public int GetServantNumByTypeId(int iTypeId)
    {
        return GetServantListByTypeId(iTypeId).Count;
    }
    /// <summary>取得总战斗力</summary>
    public int GetAllJiangSumZhanLi()
    {
        // Sum of every owned servant's combat value.
        int iZhanli = 0;
        foreach (IcRole role in m_servants.Values)
        {
            iZhanli += role.GetZhanLi();
        }
        return iZhanli;
    }
    /// <summary>取得布阵战斗力</summary>
    public int GetAllZhanLi()
    {
        // Sum over occupied formation slots only.
        int iZhanli = 0;
        for (int i = 0; i < CFormation.MAX_POS_NUM; i++)
        {
            if (m_zhenServants[i] != null)
            {
                iZhanli += m_zhenServants[i].GetZhanLi();
            }
        }
        return iZhanli;
    }
    public int GetJunXianSkillLvl(int index)
    {
        // Index 0 to 4 picks a base-100 pair of MilitaryLvl and adds one: for 30201 and index 1,
        // 30201 / 100 = 302, 302 % 100 = 2, level 3. Out of range gives -1.
        if (index < 0 || index > 4)
            return -1;
        int iTemp = 1;
        for (int i = 0; i < index; i++)
        {
            iTemp *= 100;
        }
        int iLvl = CGameWorld.MainRole().GetSaveAttr((int)(ESaveAttrIndex.ESaveAttrIndex_MilitaryLvl)) / iTemp % 100;
        return iLvl + 1;
    }
    public int GetDoEven(int iDayIndex, int index = 0)
    {

        // Only the three listed day types are decoded; their enum value doubles as the save
        // attribute index, and other types return 0.
        if (iDayIndex == (int)EPlayerDayEx.EPlayerDayEx_Challenge || iDayIndex == (int)EPlayerDayEx.EPlayerDayEx_Get || iDayIndex == (int)EPlayerDayEx.EPlayerDayEx_8DayOpen)
        {
            if (index < 0 || index > 9)
                return 0;
            int iTemp = 1;
            for (int i = 0; i < index; i++)
                iTemp *= 10;
            long iReadInt = GetSaveAttr(iDayIndex);
            // Decimal digit at position index: for 375 and index 1, 375 / 10 = 37 and 37 % 10 = 7.
            int iVar = (int)((iReadInt) / iTemp) % 10;
            return iVar;
        }
        return 0;
    }
    public bool IsAllFightServantsLoaded()
    {
        // An empty list counts as not loaded; index 0 is never checked.
        if (m_fightServants.Count < 1)
            return false;
        for (int iIndex = 1; iIndex < m_fightServants.Count; iIndex++)
        {
            IcRole role = m_fightServants[iIndex];
            if (role != null && !role.IsExist())
                return false;
        }
        return true;
    }
    public void InitZhenFigthServants()
    {
        // Clears the fight list and refills it from formation slots 0 to FIGHT_SERVANT_COUNT - 1
        // in slot order.
        ClearFightServant();
        for (int i = 0; i < CRoleDefine.FIGHT_SERVANT_COUNT; i++)
        {
            if (m_zhenServants[i] != null)
                AddServantToFightList(m_zhenServants[i]);
        }
    }
    public void AddFightServantEnterMap()
    {
        // Index 0 is skipped; every later fight servant is registered with the role manager with
        // auto fight off.
        if (m_fightServants.Count < 1)
            return;
        for (int iIndex = 1; iIndex < m_fightServants.Count; iIndex++)
        {
            if (m_fightServants[iIndex] != null)
            {
                CGameWorld.GetRoleManager().AddRole(m_fightServants[iIndex]);
                m_fightServants[iIndex].SetAutoFight(false);
            }
        }
    }
    public void InitAllFightServantHp(CBaseMap pMap)
    {
        // Revives everyone through ResurrectAll, then sets HP to full, or in a YuanZheng map to
        // the stored percentage of it.
        if (pMap == null || m_fightServants.Count < 1)
            return;
        bool bYuanZheng = pMap.IsYuanZhengMap();
        CGameWorld.MainRole().ResurrectAll();

        for (int i = 0; i < m_fightServants.Count; i++)
        {
            if (m_fightServants[i] != null)
            {
                int maxHp = m_fightServants[i].GetValidAttr((int)IPD.MAX_HP);
                if (bYuanZheng)//远征
                {
                    // Multiplied before dividing: max HP 8000 at 45 percent gives 360000 / 100 =
                    // 3600.
                    maxHp = maxHp * m_fightServants[i].m_iYzHpPercentage;
                    maxHp = maxHp / 100;
                }
                m_fightServants[i].SetAttr((int)IPD.HP, maxHp);
            }
        }
    }
    public void ResetAllFightServantSkillCoolDown()
    {
        // Clears skill cooldowns of every fight servant, dead or alive.
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            if (m_fightServants[i] != null)
                m_fightServants[i].ClearSkillCoolDown();
        }
    }
    public void ClearFightServant()
    {
        // Clears the list only; the servants' IsFightServant flags are left as they are.
        m_fightServants.Clear();
    }
    public void AddServantToFightList(IcRole pServant)
    {
        if (pServant == null)
            return;
        // No duplicate check: adding the same role twice puts it in the list twice.
        m_fightServants.Add(pServant);
        pServant.IsFightServant = true;
    }
    public void RemoveServantToFightList(IcRole pServant)
    {
        if (pServant == null)
            return;
        // List.Remove drops only the first occurrence.
        m_fightServants.Remove(pServant);
        pServant.IsFightServant = false;
    }
    public bool GetFightServantIndex(IcRole role, out int index)
    {
        // index is -1 and the result false when role is null or not in the list.
        index = -1;
        if (role == null)
            return false;
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            if (m_fightServants[i] != null && role == m_fightServants[i])
            {
                index = i;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns the role in position efp with the most current HP, the fight role considered first
    /// and required to be non-null; with mustAlive, dead roles are skipped.
    /// </summary>
    public IcRole GetFightPosition(eFightPosition efp, bool mustAlive = true)
    {
        IcRole max = null;
        IcRole mainRole = CGameWorld.FightRole();
        if (mainRole.GetFightPosition() == efp)
        {
            if (!mustAlive || mainRole.IsAlive())
                max = mainRole;
        }
        for (int i = 0, count = m_fightServants.Count; i < count; i++)
        {
            IcRole rz = m_fightServants[i];
            if (rz == null || rz == mainRole || (mustAlive && !rz.IsAlive()))
                continue;
            if (rz.GetFightPosition() == efp)
            {
                // Ties keep the earlier role, so the fight role wins an equal-HP tie.
                if (max == null || max.GetValidAttr((int)IPD.HP) < rz.GetValidAttr((int)IPD.HP))
                    max = rz;
            }
        }
        return max;
    }
    public IcRole GetFightServant(int idx)
    {
        // Returns null for an index outside the list.
        if (idx < 0 || idx >= m_fightServants.Count)
            return null;
        return m_fightServants[idx];
    }
    public IcRole GetAliveFightServant()
    {
        // First living fight servant in list order, or null.
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            if (m_fightServants[i] != null && m_fightServants[i].IsAlive())
                return m_fightServants[i];
        }
        return null;
    }
    public void SetAutoFightServant(bool bAuto)
    {
        // Only living fight servants are changed.
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            if (m_fightServants[i] != null && m_fightServants[i].IsAlive())
                m_fightServants[i].SetAutoFight(bAuto);
        }
    }
    /// <summary>远征怪物血量</summary>
    public void ReadYuanZhengMonsterHp(CG_CmdPacket pPacket)
    {
        // Clears then reads sixteen ints in order.
        ClearYuanZhengMonsterHp();
        for (int i = 0; i < 16; i++)
        {
            m_iYuanZhengMoseHp[i] = pPacket.ReadInt();
        }
    }
    public void ClearYuanZhengMonsterHp()
    {
        // Zeroes all sixteen slots.
        for (int i = 0; i < 16; i++)
        {
            m_iYuanZhengMoseHp[i] = 0;
        }
    }
    /// <summary>远征穿戴英雄血量</summary>
    public void ReadAllServantYuanZhengHp(CG_CmdPacket pPacket)
    {

        // Resets every servant's percentage to 0, then reads data id and percent pairs until a
        // data id of 0 ends the list; pairs for unknown servants are read and discarded.
        ClearYuanZhengAllServantHp();
        int iDataId;
        sbyte iHpPercentage;
        while (true)
        {
            iDataId = pPacket.ReadInt();
            if (iDataId == 0)
                break;
            iHpPercentage = pPacket.ReadSByte();

            IcRole role = GetServantByDataId(iDataId);
            if (role != null)
            {
                role.m_iYzHpPercentage = iHpPercentage;
            }
        }
        int iMecenaryInt = pPacket.ReadInt();
        SetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_YZMcneaty, iMecenaryInt);
        IcRole role2 = CGameWorld.GetGuildDataManage().m_pYuanZhengMecenary;
        if (role2 != null)
        {
            // The mercenary value packs data id times 1000 plus percent: 123045 gives data id 123
            // and 45 percent.
            int dataID = iMecenaryInt / 1000;//佣兵dataID
            if (dataID == role2.m_iDataId)
            {
                role2.m_iYzHpPercentage = (sbyte)(iMecenaryInt % 1000);
            }
            else
            {
                // When the ids differ the guild's stored mercenary is dropped.
                CGameWorld.GetGuildDataManage().m_pYuanZhengMecenary = null;
            }

        }
    }
    public void ClearYuanZhengAllServantHp()
    {
        // Resets the percentage of every owned servant to 0.
        foreach (IcRole role in m_servants.Values)
        {
            if (role != null)
                role.m_iYzHpPercentage = 0;
        }
    }
    public void ClearYuanZhengHero()
    {
        m_pYuanZhengHero.Clear();
    }
    public void AddYuanZhengHero(IcRole pHero)
    {
        // Adds while the list holds six or fewer, so it can reach seven entries.
        if (pHero == null)
            return;
        if (m_pYuanZhengHero.Count > 6)
            return;
        m_pYuanZhengHero.Add(pHero);
    }
    public void SetYuanZhengMonsterHp(int iIndex, int iHp)
    {
        // Indexes outside 0 to 15 are ignored and negative HP is stored as 0.
        if (iIndex < 0 || iIndex >= 16)
            return;
        if (iHp < 0)
            iHp = 0;
        m_iYuanZhengMoseHp[iIndex] = iHp;
    }
    //是否可以远征
    public bool CheckCanYuanZheng()
    {
        // The YuanHao save attribute must be 0 to 14 and the bag must have at least two empty
        // slots; a level below the award's minimum shows a message while the result stays true.
        int iMax = GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_YuanHao);
        if (iMax < 0 || iMax >= 15)
            return false;
        if (GetEmptyItemCount() < 2)
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null) IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "activitypanel", EMaterialDefault.EMD_Back);
            return false;
        }
        if (iMax >= 15)
        {
            IcMessageBox.ShowMessage(Language.Get("IsYuanZhengMax"));
            return false;
        }
        stYuanZhengAward p = CGameWorld.GetTrialManager().GetYuanZhengAward(iMax);
        if (p != null)
        {
            int iLvl = CGameWorld.MainRole().GetLevel();
            if (iLvl < p.m_iMinLvl)
            {
                IcMessageBox.ShowMessage(string.Format(Language.Get("FormatShiLianNeed"), p.m_iMinLvl));
            }
        }
        return true;
    }
    public void SendYuanZhengEnd(int iLvl, bool bWin)
    {
        // Sends nothing without heroes. Layout: group short, sub-command byte, level byte, win
        // byte, hero count byte, then per hero its data id and, on a win, its HP percent; a loss
        // appends the sixteen monster HP ints.
        if (m_pYuanZhengHero.Count < 1)
            return;
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort(977);
                cmd.WriteByte((sbyte)(EActSubCmd.EActSubCmd_YuanZheng));
                cmd.WriteByte((sbyte)(iLvl));
                cmd.WriteByte((sbyte)(bWin ? 1 : 0));
                cmd.WriteByte((sbyte)(m_pYuanZhengHero.Count));
                for (int i = 0; i < m_pYuanZhengHero.Count; i++)
                {
                    cmd.WriteInt(m_pYuanZhengHero[i].m_iDataId);
                    if (bWin)
                    {
                        {
                            // Percent of max HP clamped to 0 to 100: 2500 of 5000 gives 50.
                            m_pYuanZhengHero[i].m_iYzHpPercentage = (sbyte)(Mathf.Clamp((m_pYuanZhengHero[i].GetAttr((int)IPD.HP) * 100) / m_pYuanZhengHero[i].GetValidAttr((int)IPD.MAX_HP), 0, 100));
                        }

                        IcLog.Log(string.Format("<color=yellow> 远征数据日志： {0} hp = {1} </color>", m_pYuanZhengHero[i].GetName(), m_pYuanZhengHero[i].m_iYzHpPercentage));
                        cmd.WriteByte(m_pYuanZhengHero[i].m_iYzHpPercentage);
                    }
                    else
                        m_pYuanZhengHero[i].m_iYzHpPercentage = 0;

                }
                if (!bWin)
                {
                    for (int i = 0; i < 16; i++)
                    {
                        cmd.WriteInt(m_iYuanZhengMoseHp[i]);
                    }
                }
                if (pNet.Send(cmd))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeYuanZhengEnd);
                }
            }
        }
    }
    public void ReadUpdateMijng(CG_CmdPacket cmd)
    {
        // A short count followed by that many id and state short pairs.
        int iCount = cmd.ReadShort();
        for (short i = 0; i < iCount; i++)
        {
            int temp = cmd.ReadShort();
            int temp2 = cmd.ReadShort();
            AddMijing(temp, temp2);
        }
    }
    public stMiJingPlayer AddMijing(int iId, int iState)
    {
        // Always builds a new entry and replaces any entry already stored for the id.
        stMiJingPlayer p = new stMiJingPlayer();
        p.iState = iState;
        p.pMiJingInfo = CGameWorld.GetRoleManager().FindMiJing(iId);
        m_oAllMiJing[iId] = p;
        return p;
    }
    public stMiJingPlayer FindMiJing(int iId)
    {
        // Returns null when no progress is stored for iId.
        stMiJingPlayer pMiJing;
        m_oAllMiJing.TryGetValue(iId, out pMiJing);
        return pMiJing;
    }
    public void UpdateMijingOne(CG_CmdPacket cmd)
    {
        // Creates the entry if needed, then applies the state and sets the current fight index to
        // log base 2 of it: state 8 gives 3.
        int id = cmd.ReadShort();
        int iState = cmd.ReadShort();
        stMiJingPlayer pMiJing = FindMiJing(id);
        if (pMiJing == null)
        {
            pMiJing = AddMijing(id, iState);
        }
        pMiJing.SetCheckEven(iState);
        pMiJing.iNowFightIndex = (int)Mathf.Log((float)iState, 2);
    }
    /// <summary>劫掠对方的掩体</summary>
    public int GetPlunderIndex(int iZhanLi)
    {
        // 0 when the player's formation combat value is not above iZhanLi, 1 when it is above but
        // by less than 6000, else 2: 12000 against 5000 gives 2.
        int iMyZhanLi = GetAllZhanLi();
        if (iMyZhanLi <= iZhanLi)
            return 0;
        else if (iMyZhanLi < iZhanLi + 6000)
            return 1;
        else
            return 2;
    }
    /// <summary>
    /// 尝试领取每日奖励
    /// </summary>
    /// <param name="dayIndex"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    public bool TryDayAward(int dayIndex, bool message = false)
    {
        // Day must be 1 to 30, no later than the signed day count (SignDay % 100), not yet claimed
        // and present in the award table; bag space is checked only when message is true.
        if (dayIndex < 1 || dayIndex > 30)
            return false;
        int iTemp = GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_SignDay) % 100;
        if (dayIndex > iTemp)
            return false;
        //每日奖励是否领取
        if (IsDayAward(dayIndex))
        {
            if (message)
                IcMessageQueue.PushMessage(Language.Get("Day_Award_Already"));
            return false;
        }
        stDayAward pInfo = CGameWorld.GetItemManager().GetDayAward(dayIndex);
        if (pInfo == null)
            return false;
        // The bag is short when empty slots are fewer than either award type count.
        bool retItem = CGameWorld.MainRole().GetEmptyItemCount() < pInfo.GetAwardTypeCount(-1) || CGameWorld.MainRole().GetEmptyItemCount() < pInfo.GetAwardTypeCount(3);
        if (message)
        {

            if (m_pBackPack == null || retItem)
            {
                if (IcCommonUIManager.Instance.TextEffectUIManage != null) IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "libaopanel", EMaterialDefault.EMD_Back);
                return false;
            }
        }
        return true;
    }
    //是否领取每日奖励
    public bool IsDayAward(int dayIndex)
    {
        // Day n is bit n % 32 of GetDayAward: day 5 tests bit value 32.
        int iTemp = dayIndex % 32;
        long iFlag = 1;
        iFlag <<= iTemp;
        long iTestFlag = GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_GetDayAward);
        if ((iTestFlag & iFlag) != 0)
            return true;
        return false;
    }
    //是否领取VIP奖励
    public bool IsVipAward(int index)
    {
        // Index n is bit n % 32 of GetVipAward.
        int iTemp = index % 32;
        long iFlag = 1;
        iFlag <<= iTemp;
        int iTestFlag = GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_GetVipAward);
        if ((iTestFlag & iFlag) != 0)
            return true;
        return false;
    }
    /// <summary>
    /// 尝试领取等级奖励
    /// </summary>
    /// <param name="iIndex"></param>
    /// <param name="message"></param>
    /// <returns></returns>
    public bool TryLevelAward(int iIndex, bool message = false)
    {
        // Index must be 0 to 20, not yet claimed, present in the table, and the level must reach
        // the award's need; bag space counts only when message is true.
        if (iIndex < 0 || iIndex > 20)
            return false;
        //是否已领取
        if (IsLevelAward(iIndex))
        {
            if (message)
                IcMessageQueue.PushMessage(Language.Get("Award_Already"));
            return false;
        }
        stLevelAward p = CGameWorld.GetItemManager().GetLvlAward(iIndex);
        if (p == null)
            return false;

        if (null == CGameWorld.FightRole() || CGameWorld.MainRole().GetLevel() < p.m_iNeedLvl)
        {
            if (message)
                IcMessageQueue.PushMessage(Language.Get("Level_Unsatisfied"));
            return false;
        }

        bool retItem = CGameWorld.MainRole().GetEmptyItemCount() < p.GetAwardTypeCount(-1) || CGameWorld.MainRole().GetEmptyItemCount() < p.GetAwardTypeCount(3);
        if (message)
        {
            if (m_pBackPack == null || retItem)
            {
                if (IcCommonUIManager.Instance.TextEffectUIManage != null) IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "libaopanel", EMaterialDefault.EMD_Back);
                return false;
            }
        }
        return true;
    }
    //是否已领取
    public bool IsLevelAward(int iIndex)
    {
        // Bit index + 1: index 0 tests bit value 2.
        int iTemp = (iIndex + 1) % 32;
        long iFlag = 1;
        iFlag <<= iTemp;
        long iTestFlag = GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_GetLvlAward);
        if ((iTestFlag & iFlag) != 0)
            return true;
        return false;
    }
    /// <summary>检查是否有可领取的等级奖励</summary>
    public bool IsContainLevelTip()
    {
        // Walks every unclaimed level award and returns true at the first one TryLevelAward
        // accepts; message stays false, so bag space is not considered.
        CItemManager pItem = CGameWorld.GetItemManager();
        int iCount = pItem.GetLvlAwardCount();
        if (iCount < 1)
            return false;
        for (int i = 0; i < iCount; i++)
        {
            bool buseLvlAward = this.IsLevelAward(i);
            if (buseLvlAward)
                continue;
            bool ret = CGameWorld.MainRole().TryLevelAward(i);
            if (ret)
                return true;
        }
        return false;
    }
    /// <summary>检查是否有可领取的每日奖励</summary>
    public bool IsContainDailyTip()
    {
        // Same scan for daily awards, using day numbers 1 to the table count.
        CItemManager pItem = CGameWorld.GetItemManager();
        int iCount = pItem.GetDayAwardCount();
        if (iCount < 1)
            return false;
        for (int i = 0; i < iCount; i++)
        {
            bool isDayAward = this.IsDayAward(i + 1);
            if (isDayAward)
                continue;
            bool ret = CGameWorld.MainRole().TryDayAward(i + 1);
            if (ret)
                return true;
        }
        return false;
    }

    /// <summary> 得到幸运大转盘免费祈愿次数 </summary>
    public int GetFreeFortuneWheelChance()
    {
        // Free spins for the VIP level minus the used count in digit 0 of FortunePlatVar, never
        // below 0; no VIP entry gives 0.
        stVipLevel pInfo = CGameWorld.GetItemManager().GetVipPower(GetVipLv());
        if (null != pInfo)
        {
            int altUsed = GetCheckAttr_Dec((int)EVarIndex.FortunePlatVar, 0);
            return Mathf.Max(0, pInfo.m_iZhuanPanNum - altUsed);
        }

        return 0;
    }

    /// <summary>
    /// Lowest VIP level from 0 to 14 whose spin count is positive, or -1 when none is.
    /// </summary>
    public int GetFortuneWheelVipLvlLimit()
    {
        int iZhuanPanNum = -1;
        for (int i = 0; i < 15; ++i )
        {
            stVipLevel vipLvlInfo = CGameWorld.GetItemManager().GetVipPower(i);
            if (vipLvlInfo != null && vipLvlInfo.m_iZhuanPanNum > 0)
            {
                iZhuanPanNum = i;
                break;
            }
        }
        return iZhuanPanNum;
    }
    public void CacheDeadSceneId()
    {
        // Nothing is stored when there is no current map.
        if (m_NowMap != null)
            m_deadSceneId = m_NowMap.m_iId;
    }
    public int GetLevel()
    {
        // Level of the fight role when it is the born servant, else of the born servant, else of
        // this player itself.
        int iLvl = 1;
        if (CGameWorld.FightRole() != null && CGameWorld.FightRole().m_iDataId == m_iBornServantDataId)
            iLvl = CGameWorld.FightRole().GetAttr((int)IPD.LEVEL);
        else if (GetBornServant() != null)
            iLvl = GetBornServant().GetAttr((int)IPD.LEVEL);
        else
            iLvl = GetAttr((int)IPD.LEVEL);
        return iLvl;
    }

    /// <summary>
    /// Role that currently has the red target outline, tracked so it can be removed when the target
    /// changes.
    /// </summary>
    private IcRole prevTarget = null;
    public void SetTargetEffect(IcRole pTarget)
    {
        // Removes the outline from the old target and outlines the new one only if the fight role
        // can attack it and it has none yet; without a fight role prevTarget is not updated.
        if (prevTarget != pTarget)
        {
            if (prevTarget != null)
            {
                prevTarget.SetOutline(false, Color.red);
            }
            IcRole role = CGameWorld.FightRole();
            if (role != null)
            {
                if (pTarget != null && pTarget.CanAttackBy(role) && !pTarget.IsOutLine())
                {
                    pTarget.SetOutline(true, Color.red);
                }
                prevTarget = pTarget;
            }
        }
    }

    // 请求玩家详细信息
    public stArenaLookData SendLookPlayerInfo(int iDataId, string szName = "")
    {
        // Returns cached data when an id above 0 or a name is known; otherwise sends a look
        // request on the login connection, starts the arena wait and returns null, and the reply
        // lands in ReadLookPlayerInfo.
        stArenaLookData ret = null;
        if (iDataId > 0)
        {
            if (m_oAllLookPlayer.TryGetValue(iDataId, out ret))
                return ret;
        }
        else if (!String.IsNullOrEmpty(szName) && m_oAllLookPlayerName.TryGetValue(szName, out ret))
            return ret;
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort((short)(ECmdGroup.ECmdGroup_OutMsg));
                cmd.WriteByte((sbyte)(EOutSvrCmd.EOutSvrCmd_Arena_Look));
                cmd.WriteInt(iDataId);
                // The name is written only when no positive id is given.
                if (iDataId < 1)
                    cmd.WriteString(szName);
                pNet.Send(cmd);
            }
        }
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeArena);
        return null;
    }
    /// <summary>接收到的玩家详细信息</summary>
    public void ReadLookPlayerInfo(CG_CmdPacket pPacket)
    {
        // Parses one record, adds it to both caches and hands it to the arena and ranking panels
        // that exist.
        if (pPacket == null)
            return;
        stArenaLookData pTemp = new stArenaLookData();
        pTemp.ReadInfo(pPacket);
        m_oAllLookPlayer.Add(pTemp.m_iDataId, pTemp);
        m_oAllLookPlayerName.Add(pTemp.m_szName, pTemp);
        if (null != IcCommonUIManager.Instance.ArenaPanelManage)
        {
            IcCommonUIManager.Instance.ArenaPanelManage.ShowLookPlayerUI(pTemp);
        }
        if (null != IcCommonUIManager.Instance.RankingPanelManage)
        {
            IcCommonUIManager.Instance.RankingPanelManage.ShowLookPlayerUI(pTemp);
        }
    }
    /// <summary>清空详细信息数据</summary>
    public void ClearLookPlayerInfo()
    {
        m_oAllLookPlayer.Clear();
        m_oAllLookPlayerName.Clear();
    }

    // 我的挑战次数
    public int GetChallengeNum()
    {
        // From server hour 20 on, if the Challenge save state is not set, the VIP maximum replaces
        // the stored count.
        int iDefaultResult = CGameWorld.MainRole().GetDoEven((int)EPlayerDayEx.EPlayerDayEx_Challenge, (int)EChallengeNumType.EChallengeNumType_Beat);
        if (CGameWorld.GetApp().GetServerTime().Hour >= 20 && !CGameWorld.MainRole().IsSaveState(ESaveAttrStateType.ESaveAttrState_Challenge))
            iDefaultResult = CGameWorld.GetItemManager().GetVipMaxNum((int)EPlayerDayEx.EPlayerDayEx_Challenge, (int)EChallengeNumType.EChallengeNumType_Beat);
        return iDefaultResult;
    }

    /// <summary>
    /// 得到道具数量
    /// </summary>
    /// <param name="iTypeId"></param>
    /// <returns></returns>
    public int GetItemCount(int iTypeId)
    {
        // Debris types are counted by the debris manager, other items in the main role's backpack;
        // unknown type ids give 0.
        CIsItem pItem = CGameWorld.GetItemManager().Search(iTypeId);
        if (pItem == null)
            return 0;
        if (pItem.m_eType == EIsType.EIS_ITEM_DEBRIS || pItem.m_eType == EIsType.EIS_SEVANT_DEBRIS)
            return CGameWorld.GetDebrisManage().GetDebrisCount(iTypeId);
        return CGameWorld.MainRole().GetBackPack().Count(iTypeId);
    }
    /// <summary>
    /// 是否有相同翅膀
    /// </summary>
    /// <param name="pItem"></param>
    /// <returns></returns>
    public bool IsHaveSameShowWing(CIsItem pItem)
    {
        // True when the fight role's equipped wing or a backpack wing shares pItem's show type;
        // non-wing items give false.
        if (pItem == null || pItem.m_eType != EIsType.EIS_Wing)
            return false;
        CIsObject pWing = CGameWorld.FightRole().GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Wing);

        if (pWing != null && pWing.QueryItem().m_iShowType == pItem.m_iShowType)
        {
            return true;
        }
        if (m_pBackPack.IsHaveSameShowWing(pItem))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 碎片合成道具
    /// </summary>
    /// <param name="pItem"></param>
    public bool CompoundItem(CIsItem pItem)
    {
        // Needs a free bag slot, a debris item whose target item (m_iVNum0) exists, and no
        // duplicate wing look; then sends the debris item id and returns the result of Send.
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1)//加重复判断（报损）
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return false;
        }
        if (pItem == null)
            return false;
        if (pItem.m_eType != EIsType.EIS_ITEM_DEBRIS)
            return false;
        CIsItem temp = CGameWorld.GetItemManager().Search(pItem.m_iVNum0);
        if (temp == null)
            return false;
        if (temp.m_eType == EIsType.EIS_Wing && IsHaveSameShowWing(temp))
        {
            IcMessageQueue.PushMessage(Language.Get("TextHaveSameWing"));
            return false;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort((short)(ECmdGroup.ECmdGroup_Backpack));
                cmd.WriteByte((sbyte)ERoleCmd.ERoleCmd_DebrisCompound);
                cmd.WriteInt(pItem.m_iItemID);
                return pNet.Send(cmd);
            }
        }
        return false;
    }
    /// <summary>
    /// 返回VIP等级
    /// </summary>
    /// <returns></returns>
    public int GetVipLv()
    {
        return m_iVipLvl;
    }


    /// <summary>
    /// Label for helper index 0, 1 or 2; any other index gives an empty string.
    /// </summary>
    public string GetAddStringByHelpIndex(int iIndex)
    {
        string retStr = null;
        switch (iIndex)
        {
            case 0:
                retStr = CRoleDefine.GetRoleAttrString((int)IPD.MAX_HP);
                break;
            case 1:
                retStr = Language.Get("TextDefense");
                break;
            case 2:
                retStr = Language.Get("TextAttack");
                break;
            default:
                retStr = string.Empty;
                break;
        }
        return retStr;
    }
    /// <summary>
    /// Looks through the main role's helper array by data id, not this instance's.
    /// </summary>
    public bool IsHasHelpServant(int dataId)
    {
        for (int i = 0; i < CFormation.MAX_POS_NUM; i++)
        {
            if (CGameWorld.MainRole().m_pHelpServant[i] != null)
            {
                if (CGameWorld.MainRole().m_pHelpServant[i].m_iDataId == dataId)
                    return true;
            }
        }
        return false;
    }
    //得到增加值
    public int GetAddValueByHelpIndex(int iIndex)
    {
        // A percentage of this player's attributes: index 0 with max HP 10000 and even 5 gives
        // 500; index 1 averages defence and magic defence, so 2000 and 1000 at 5 give 15000 / 2 *
        // 0.01 = 75.
        int iEven = GetNewEvenNum(iIndex);
        switch (iIndex)
        {
            case 0:
                return (int)(GetValidAttr((int)IPD.MAX_HP) * iEven * 0.01f);
            case 1:
                return (int)(((GetValidAttr((int)IPD.DEFENCE) * iEven + GetValidAttr((int)IPD.M_DEFENCE) * iEven) / 2) * 0.01f);
            case 2:
                return (int)(((GetValidAttr((int)IPD.ATTACK) * iEven + GetValidAttr((int)IPD.RANGE_ATTACK) * iEven) / 2) * 0.01f);
            default:
                return -1;
        }
    }
    public bool GiveServantJiang(int iServantId, sbyte iHelpIndex, bool bSend = false)
    {
        return false;
    }

    public bool GetServantJiang(int iHelpIndex, bool bSend = false)
    {
        // With bSend only the clear request is sent and local state is left alone; otherwise the
        // helper's bonus is removed from the slot's formation role and the helper is detached from
        // the slot.
        if (iHelpIndex < 0 || iHelpIndex >= CRoleDefine.FIGHT_SERVANT_COUNT)
            return false;

        CBaseCreature pJiangSer = m_pHelpServant[iHelpIndex];
        if (pJiangSer == null)
            return false;
        if (bSend)
        {
            return SendGetServantJiang(iHelpIndex);
        }
        CBaseCreature pMaster = m_zhenServants[iHelpIndex];
        if (pMaster != null)
            pMaster.ChangeHelpServant(pJiangSer, false);
        pJiangSer.m_iHelpIndex = -1;
        m_pHelpServant[iHelpIndex] = null;
        return true;
    }

    private bool SendGiveServantJiang(int iServantId, sbyte iHelpIndex)
    {
        // Layout: group short, command byte, int servant id, byte helper index.
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort((short)(ECmdGroup.ECmdGroup_Role));
                cmd.WriteByte((sbyte)(ERoleCmd.ERoleCmd_SetHelpServant));
                cmd.WriteInt(iServantId);
                cmd.WriteByte(iHelpIndex);
                return pNet.Send(cmd);
            }
        }
        return false;
    }
    private bool SendGetServantJiang(int iHelpIndex)
    {
        // Layout: group short, command byte, byte helper index.
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort((short)(ECmdGroup.ECmdGroup_Role));
                cmd.WriteByte((sbyte)(ERoleCmd.ERoleCmd_ClearHelpServant));
                cmd.WriteByte((sbyte)iHelpIndex);
                return pNet.Send(cmd);
            }
        }
        return false;
    }
    public void InitAllHelpJiang()
    {
        // Applies each slot's helper bonus to its formation role.
        for (int i = 0; i < CFormation.MAX_POS_NUM; i++)
        {
            InitOneHelpJiang(i, true);
        }
    }
    public bool InitOneHelpJiang(int iIndex, bool bAdd)
    {
        // Adds or removes the helper's bonus on the slot's formation role; returns true for any
        // valid index, even when nothing was applied.
        if (iIndex < 0 || iIndex >= CFormation.MAX_POS_NUM)
            return false;
        CBaseCreature pMaster = m_zhenServants[iIndex];
        if (pMaster != null)
        {
            CBaseCreature pHelp = m_pHelpServant[iIndex];
            if (pHelp != null)
                pMaster.ChangeHelpServant(pHelp, bAdd);
        }
        return true;
    }

    //玩家主角的快照
    public bool ReadSnapShotAsMainRole(CG_CmdPacket pPacket)
    {
        // Reads HP, max HP and position, copies position and HP to servants and the fight role,
        // then shows a heal number when HP rose on a map whose id is 110 or above.
        if (pPacket == null)
            return false;
        int hp = pPacket.ReadInt();
        int oldHp = GetAttr((int)IPD.HP);
        SetAttr((int)IPD.HP, hp);
        int maxhp = pPacket.ReadInt();

        //读取主角的位置数据
        this.m_serverPositionX = (short)pPacket.ReadShort();
        this.m_serverPositionZ = (short)pPacket.ReadShort();

        //将位置数据传给自己的英雄
        CopySnapShotToServants();

        int addHP = hp - oldHp;

        if (addHP > 0 && CGameWorld.GetMap() != null && CGameWorld.GetMap().m_iId >= 110)//boss副本上加血
            CGameWorld.FightRole().AddDamageUIText(eDamageType.AddHp, addHP);

        return true;
    }
    public bool ReadMainRoleInitInfo(CG_CmdPacket cmd)
    {
        // The role is removed under its old id before the id is overwritten, and re-added at the
        // end under the new one.
        CGameWorld.GetRoleManager().RemoveRole(this.m_iId);
        m_iId = cmd.ReadInt();

        m_iTypeId = cmd.ReadShort();

        /////////////Reload Info
        IcRoleInfo cInfo = CGameWorld.GetRoleManager().FindCreatureTP(this.GetTypeId());
        if (cInfo != null)
        {
            Init(cInfo);
        }
        this.m_iDataId = cmd.ReadInt();
        // The map id and the following short select the start position from the scene manager.
        int mapId = cmd.ReadShort();
        int useless = cmd.ReadShort();
        this.m_initPosition = CGameWorld.GetSceneManager().GetPosition(mapId, useless);
        int level = (int)cmd.ReadShort();
        SetAttr((int)IPD.LEVEL, level);
        this.m_name = cmd.ReadString();
        m_iVipLvl = (int)cmd.ReadSByte();

        m_iBornServantDataId = cmd.ReadInt();

        sbyte iSkin = cmd.ReadSByte();

        this.m_iMapId = cmd.ReadShort();

        IcOpActivityData.onlineGiftGetTime = cmd.ReadInt();
        IcOpActivityData.onlineGiftIndex = (int)cmd.ReadSByte();

        CGameWorld.MainRole().m_strPromotionId = cmd.ReadString();
        int invitedByPromototion = (int)cmd.ReadSByte();
        CGameWorld.MainRole().m_bInvitedByPromotion = (invitedByPromototion == 1) ? true : false;

        CGameWorld.MainRole().m_iHuoDongTimeAward = cmd.ReadInt();
        CGameWorld.MainRole().m_i7DayHDEndTime = cmd.ReadInt();

        // Reads eight assistant ids; zeros and ids already present are skipped, and earlier
        // entries are kept.
        for (int i = 0; i < 8; i++)
        {
            int iAssistantDataId = cmd.ReadInt();
            if (!m_assisTantAddition.Contains(iAssistantDataId) && iAssistantDataId != 0)
                m_assisTantAddition.Add(iAssistantDataId);
        }

        ChangeRoleGoName();

        CGameWorld.GetRoleManager().AddRole(this);

        if (IcCityUIManager.Instance != null)
        {
            IcCityUIManager.Instance.OnCityUiEnable();
        }
        if (IcCommonUIManager.Instance.CityHandUIManage != null)
        {
            IcCommonUIManager.Instance.CityHandUIManage.OnCityHandleEnable();
        }
        return true;
    }
    public int GetMinHpRateByFightList()
    {
        // Starts at 100, so an empty fight list returns 100.
        int value = 100;
        CBaseCreature rz = null;
        for (int i = 0; i < m_fightServants.Count; i++)
        {
            rz = m_fightServants[i];
            if (rz != null)
            {
                int rate = rz.GetHpRate();
                if (rate < value)
                    value = rate;
            }
        }
        return value;
    }
    //累积充值
    public int GetDailyChargeAccumDay()
    {
        // DailyChargeVar packs day * 1000000 + count * 1000 + state: 3012005 gives day 3.
        int iTemp = GetPlayerVar((int)EVarIndex.DailyChargeVar);
        return iTemp / 1000000;
    }
    public int GetDailyChargeNum()
    {
        // For 3012005: day 3, (3012005 - 3000000) / 1000 = 12.
        int iTemp = GetPlayerVar((int)EVarIndex.DailyChargeVar);
        int day = iTemp / 1000000;
        return (iTemp - day * 1000000) / 1000;
    }
    public int GetDailyChargeState()
    {
        // For 3012005: 3012005 % 1000 = 5.
        int iTemp = GetPlayerVar((int)EVarIndex.DailyChargeVar);
        return iTemp % 1000;
    }
    public void GetDailyChargeVars(out int accumDay, out int chargeNum, out int state)
    {
        // Decodes all three parts at once with the same arithmetic as the single getters.
        int iTemp = GetPlayerVar((int)EVarIndex.DailyChargeVar);
        accumDay = iTemp / 1000000;
        chargeNum = (iTemp - accumDay * 1000000) / 1000;
        state = iTemp % 1000;
    }
    public bool HasDailyChargeAward()
    {
        // Bit i of state marks award i as claimed; award 0 needs the charge count to reach its
        // cost, the others need at least i + 1 accumulated days.
        int accumDay, chargeNum, state;
        CGameWorld.MainRole().GetDailyChargeVars(out accumDay, out chargeNum, out state);
        {
            for (int i = 0; i < 7; ++i)
            {
                // The enum values for Max and 7 are skipped in the loop over 0 to 6.
                if (i == (int)eAccumChargeType.EAccumChargeType_Max || i == (int)eAccumChargeType.EAccumChargeType_7)
                {
                    continue;
                }
                if ((state & (1 << i)) == 0)//可领取的
                {
                    var dailyItem = CGameWorld.GetItemManager().GetDailyChargeData(i);
                    if (dailyItem != null)
                    {
                        if (i == 0)//累计充值0
                        {
                            if (chargeNum >= dailyItem.iNeedConsumeVipMoney)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if (accumDay >= i + 1)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
    //成长计划
    public bool HasGrowthPlanAward()
    {
        // Bit i of GrowthPlanVar marks a claimed step; any unclaimed step pays once the var is at
        // least 1 and the level reaches the step's first award id entry.
        bool ret = false;
        var itemManager = CGameWorld.GetItemManager();
        int count = itemManager.GetGrowthPlanDataCount();
        for (int i = 0; i < count; ++i)
        {
            if (CGameWorld.MainRole().IsPlayerVar((int)EVarIndex.GrowthPlanVar, 1 << i))//已领取的
            {
                ret = false;
                continue;
            }
            var growthItem = CGameWorld.GetItemManager().GetGrowthPlanData(i);
            if (growthItem != null)
            {
                int planvar = CGameWorld.MainRole().GetPlayerVar((int)EVarIndex.GrowthPlanVar);
                int level = CGameWorld.MainRole().GetLevel();
                if (planvar >= 1 && level >= Convert.ToInt32(growthItem.iAwardId[0]))
                {
                    ret = true;
                    break;
                }
            }
        }
        return ret;
    }

    public bool HasActivityDailyCharge(int type)
    {
        // True when any award in the list for this type has a positive GetAwardNum.
        bool ret = false;
        var itemManager = CGameWorld.GetItemManager();
        var dailyChargeAwardList = itemManager.m_DicActivityDailyChargetList;
        var dailyChargeAward = dailyChargeAwardList[type];
        for (int i = 0; i < dailyChargeAward.Count; i++)
        {
            int awardVIP = GetAwardNum((dailyChargeAward)[i]);
            if (awardVIP > 0)
            {
                ret = true;
                break;
            }
        }
        return ret;
    }

    public int GetAwardNum(stActivityDailyCharge award)
    {
        var player = CGameWorld.MainRole();
        // Uses the base-100 pair named by the award's value index and attribute.
        int value = player.GetCheckPlayerVarDec(award.playerValueIndex, award.playerValueAttr);
        int num = 0;
        // A positive pair pays its own value only for the Daily type; other types then give 0.
        if (value > 0)
        {
            if (award.activityType == (int)EActivityDailyCharge.EActivity_Daily)
            {
                num = value;
            }
            else
            {
                num = 0;
            }
        }
        else if (award.activityType == (int)EActivityDailyCharge.EActivity_Daily)
        {
            num = 0;
        }
        else if (award.activityType == (int)EActivityDailyCharge.EActivity_Single)
        {
            if (player.GetPlayerVar((int)EVarIndex.DailyChargeSingleVar) >= award.iNeedConsumeVipMoney)
            {
                num = 1;
            }
        }
        else if (award.activityType == (int)EActivityDailyCharge.EActivity_History)
        {
            if (player.GetPlayerVar((int)EVarIndex.DailyChargeHistoryVar) >= award.iNeedConsumeVipMoney)
            {
                num = 1;
            }
        }
        return num;
    }
    //7天活动
    /// <summary> 是否是7天限定 /// </summary>
    public bool IsNew7Day()
    {
        // Active while server time is before the stored end time.
        return CGameWorld.GetApp().serverTime < m_i7DayHDEndTime;
    }
    /// <summary> 七日是否有可领取活动</summary>
    public bool IsHave7DayActivity()
    {
        // Needs the period active and the activity UI open, then any of the three sub-activities
        // claimable.
        if (!IsNew7Day() || !IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivity))
            return false;
        if (CanGetQiRiLiBao() || CanGetQiRiHuoYue() || CanGetQiRiQianDao())
            return true;
        return false;
    }
    // 七日领取礼包
    public bool SendGetQiRiLiBao(int iDay)
    {
        // Sub-command 0 with the day as a byte.
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort((short)(1114));
                cmd.WriteByte(((sbyte)(0)));
                cmd.WriteByte((sbyte)iDay);
                return pNet.Send(cmd);
            }
        }
        return false;
    }
    // 是否可领取礼包
    public bool CanGetQiRiLiBao()
    {
        // Not yet activated counts as claimable; afterwards the pairs of "can" and "claimed" flags
        // decide.
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivityLiBao))
            return false;
        if (!IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_JiHuo))
            return true;
        if (IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0) && !IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_1))
            return true;
        if (IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0_Can) && !IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_0))
            return true;
        if (IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_2_Can) && !IsHuoDongState(EHuoDongStateType.EHuoDongState_7_LiBao_2))
            return true;
        return false;
    }
    // 是否可领取七日活跃度
    public bool CanGetQiRiHuoYue()
    {
        // Counts flag bits 6 to 12 and allows the claim from 3 set bits on, unless already
        // claimed.
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivityHuoYue))
            return false;
        if (IsHuoDongState(EHuoDongStateType.EHuoDongState_7_HuoYue_Get))
            return false;
        int iNum = 0;
        for (int i = 0; i < 7; i++)
        {
            int iFlag = 1 << (6 + i);
            if (IsHuoDongState((EHuoDongStateType)iFlag))
                iNum++;
        }
        return iNum >= 3;
    }
    // 七日领取活跃度
    public bool SendGetQiRiHuoYue()
    {
        // Sub-command 1 with no further data.
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort((short)(1114));
                cmd.WriteByte(((sbyte)(1)));
                return pNet.Send(cmd);
            }
        }
        return false;
    }
    // 七日领取签到奖励
    public bool SendGetQiRiQianDao(int iDay)
    {
        // Blocked when the day-can flag is set or the day's bit 14 + iDay is set; from day 1 on
        // the previous day's bit must be set, so day 2 needs bit 15 and must not have bit 16.
        if (IsHuoDongState(EHuoDongStateType.EHuoDongState_7_QianDao_Day_Can))
        {
            IcMessageQueue.PushMessage(Language.Get("HaveAlreadySigned"));
            return false;
        }
        int iFlag = 1 << (14 + iDay);
        if (IsHuoDongState((EHuoDongStateType)iFlag))
        {
            IcMessageQueue.PushMessage(Language.Get("HaveAlreadySigned"));
            return false;
        }
        if (iDay > 0)
        {
            iFlag = 1 << (14 + iDay - 1);
            if (!IsHuoDongState((EHuoDongStateType)iFlag))
            {
                IcMessageQueue.PushMessage(Language.Get("Msg_BeforNotQianDao"));
                return false;
            }
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort((short)(1114));
                cmd.WriteByte(((sbyte)(2)));
                cmd.WriteByte((sbyte)iDay);
                return pNet.Send(cmd);
            }
        }
        return false;
    }
    // 七日领取签到大礼包
    public bool SendGetQiRiQianDaoBox(int iDay)
    {
        // Box iDay uses bit 21 + iDay as its claimed flag.
        int iFlag = 1 << (21 + iDay);
        if (IsHuoDongState((EHuoDongStateType)iFlag))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_IsAlreadyGet);
            return false;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort((short)(1114));
                cmd.WriteByte(((sbyte)(3)));
                cmd.WriteByte((sbyte)iDay);
                return pNet.Send(cmd);
            }
        }
        return false;
    }
    // 是否可领取签到
    public bool CanGetQiRiQianDao()
    {
        // Claimable while the day-can flag is clear; otherwise counts signed days in bits 14 to 20
        // and checks the three boxes against their required day counts.
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EQiRiActivityQianDao))
            return false;
        if (!IsHuoDongState(EHuoDongStateType.EHuoDongState_7_QianDao_Day_Can))
            return true;
        int iNumDay = 0;
        int iFlag = 0; ;
        for (int i = 0; i < 7; i++)
        {
            iFlag = 1 << (14 + i);
            if (IsHuoDongState((EHuoDongStateType)iFlag))
                iNumDay++;
        }
        stQiRiQianDao pInfo = null;
        for (int i = 0; i < 3; i++)
        {
            // Reads box entries 0 to 2 from the item manager's table.
            pInfo = CGameWorld.GetItemManager().m_qiriQianDaoAward[i];
            iFlag = 1 << (21 + i);
            if (!IsHuoDongState((EHuoDongStateType)iFlag) && iNumDay >= pInfo.m_iDay)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Bit per product id: a set bit means that product's first charge is used.
    /// </summary>
    private int m_iFirstState;
    public void SetFirstState(int state)
    {
        m_iFirstState = state;
    }
    /// <summary>
    /// True while the product's bit is still clear.
    /// </summary>
    public bool IsFirstCharge(int productId)
    {
        if ((m_iFirstState & (1 << productId)) != 0)
        {
            return false;
        }
        return true;
    }
    /**
     *剩余天数/小时/分钟
     **/
    public void SurplusMonthDays()
    {

        // Both values are seconds since 1970; appending seven zeros turns seconds into
        // 100-nanosecond ticks. The absolute gap is pushed as days, hours and minutes: 90061
        // seconds shows 1 day 1 hour 1 minute.
        long shortDay = GetPlayerVar((int)EVarIndex.MonthCardTime);
        DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        TimeSpan toNow = new TimeSpan(long.Parse(shortDay + "0000000"));
        DateTime dt1 = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        TimeSpan toNow1 = new TimeSpan(long.Parse(CGameWorld.GetApp().serverTime + "0000000"));
        dt = dt.Add(toNow);
        dt1 = dt1.Add(toNow1);
        TimeSpan ts1 = new TimeSpan(dt.Ticks);
        TimeSpan ts2 = new TimeSpan(dt1.Ticks);
        TimeSpan ts3 = ts2.Subtract(ts1).Duration();
        string valStr = ts3.Days.ToString() + Language.Get("DAY")
                       + ts3.Hours + Language.Get("HOUR")
                       + ts3.Minutes + Language.Get("MINUTE");
        valStr = string.Format(Language.Get("SurplusMonthDays"), valStr);
        IcMessageQueue.PushMessage(valStr);
    }
    //是否是VIP月卡用户
    public bool IsVIPMonth()
    {
        // A month card is active while its stored end time is after server time.
        long shortDay = GetPlayerVar((int)EVarIndex.MonthCardTime);
        if (shortDay > CGameWorld.GetApp().serverTime)
        {
            return true;
        }
        return false;
    }
    public bool CanGetMonthCardAward()
    {
        // Tests the tens digit of MonthCardAward: 15 gives 1, so true.
        int iTemp = 1;
        for (int i = 0; i < 1; i++)
            iTemp *= 10;

        int iNum = GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_MonthCardAward);
        int iVar = (int)(iNum / iTemp) % 10;
        if (iVar < 1)
            return false;
        return true;
    }
    public bool SendBuyLianGouGift(int iDay)
    {
        // Sub-command 4 with the day as a byte.
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort((short)(1114));
                cmd.WriteByte(((sbyte)(4)));
                cmd.WriteByte((sbyte)iDay);
                return pNet.Send(cmd);
            }
        }
        return false;
    }

    //勇者试炼卡牌
    private void ClearShowCard()
    {
        // Resets map id, card index -1 and all four cards.
        m_iNowCourageSeaMapId = 0;
        m_iNowCourageCardIndex = -1;
        for (int i = 0; i < 4; i++)
            m_pCourageCard[i] = null;
    }
    public void ReadInitShowCard(CG_CmdPacket pPacket)
    {
        // A count below 1 leaves the index at -1, so IsInitCourageSeaOk stays false; otherwise
        // four item ids are read, each followed by a count only when the id is positive.
        ClearShowCard();
        m_iNowCourageSeaMapId = (int)pPacket.ReadShort();
        sbyte iCount = pPacket.ReadSByte();
        if (iCount < 1)
            return;
        m_iNowCourageCardIndex = 0;
        for (int i = 0; i < 4; i++)
        {
            stItemInfo pInfo = new stItemInfo();
            pInfo.m_iItemId = (int)pPacket.ReadShort();
            if (pInfo.m_iItemId > 0)
            {
                pInfo.m_iItemNum = (int)pPacket.ReadShort();
                m_pCourageCard[i] = pInfo;
            }
        }
    }
    public bool IsInitCourageSeaOk()
    {
        return m_iNowCourageCardIndex >= 0;
    }
    //翻牌子
    /*
     * 		<CMD name="ScoreCard" id="53">
			<SVR_C id="0">
				<VAR name="ErrorCode" type="sbyte"/>
				<IF_BEG name="ErrorCode==1"/>
					<VAR name="Index" type="sbyte" desc="强制翻牌子,位置"/>
					<VAR name="iNum" type="sbyte" desc="翻中奖品的数量"/>
					<ARRAY desc="奖品信息" name="result" CountType="TwoBit">
						<VAR name="Result" type="short"/>
						<VAR name="Num" type="short"/>
					</ARRAY>
				<IF_END/>
			</SVR_C>
		</CMD>
     */
    public bool SendGetCourageCard()
    {
        // Requires the current map to be the one the cards were dealt for, then sends the current
        // card index and starts the card wait.
        CBaseMap pMap = CGameWorld.GetMap();
        if (pMap == null)
            return false;
        if (pMap.m_iId != m_iNowCourageSeaMapId)
        {
            IcMessageQueue.PushMessage("不是这个地图啊！");
            return false;
        }
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort((short)(ECmdGroup.ECmdGroup_Activity));
                cmd.WriteByte((sbyte)(EActSubCmd.EActSubCmd_ScoreCard));
                cmd.WriteByte((sbyte)m_iNowCourageCardIndex);
                if (pNet.Send(cmd))
                {
                    CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeGetCard);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary> 禁止英雄释放主动技能 </summary>
    public void CloseAllSkill()
    {
        // Sets the skill-disable state on every owned servant, not only fighting ones.
        foreach (var i in m_servants.Values)
        {
            if (i != null)
                i.SetStateAttr((long)(EPetState.EPetState_Disable_Skill));
        }
    }

    // 随机使用英雄主动技能
    public void RandSendMainSkillInfo(IcRole pRole)
    {
        // Sends the role's first active skill with its cooldown times 100 as an int, written
        // twice; a missing role or skill sends nothing.
        if (pRole == null)
        {
            return;
        }

        CBaseSkill active_skill = pRole.FindSkill(pRole.GetActiveSkill(0));
        if (active_skill == null)
        {
            return;
        }

        int iCool = (int)(active_skill.GetCoolDown() * 100);
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort(1030);
                cmd.WriteByte((sbyte)(ERoleTypeEx.ERoleTypeSub_ReleaseActiveSkill));
                cmd.WriteInt(active_skill.m_iTypeId);
                cmd.WriteInt(iCool);
                cmd.WriteInt(iCool);
                pNet.Send(cmd);
            }
        }
    }
    #region 副将轻松升（网络）
    public void AssistantUpdateInfo()
    {
        // Each listed assistant adds 0.75 / 6 of its combat value, 6000 giving 750, before the
        // star bonus is added.
        upAssisTantZhanli = 0;
        IcRole pRole = null;
        for (int i = 0; i < m_assisTantAddition.Count; i++)
        {
            pRole = CGameWorld.MainRole().GetServantByDataId(m_assisTantAddition[i]);
            if (null != pRole)
            {
                upAssisTantZhanli += (int)(pRole.GetZhanLi() * 0.75 / 6.0);
            }
        }
        upAssisTantZhanli += UpdateFuJiangStartAddition();
    }
    private int UpdateFuJiangStartAddition()
    {
        // For each rule, counts assistants whose POWER + 1 reaches the rule's star; when both the
        // assistant total and that count reach the rule's count, adds value *
        // g_oZhanLiFen[property] / 10.
        int goldAddition = 0;
        List<StAssistantProperty> assistantProperties = CGameWorld.GetRoleManager().m_assistantProperty;
        for (int i = 0; i < assistantProperties.Count; i++)
        {
            int count = 0;//满足条件的副将数
            for (int j = 0; j < m_assisTantAddition.Count; j++)
            {
                if (m_assisTantAddition.Count >= assistantProperties[i].assistantCount)
                {
                    IcRole pRole = CGameWorld.MainRole().GetServantByDataId(m_assisTantAddition[j]);
                    if (pRole != null)
                    {
                        int iStart = pRole.GetAttr((int)(IPD.POWER)) + 1;
                        if (iStart >= assistantProperties[i].assistantStart)
                        {
                            count++;
                        }
                    }
                }
            }
            if (m_assisTantAddition.Count >= assistantProperties[i].assistantCount && count >= assistantProperties[i].assistantCount)
            {
                goldAddition += assistantProperties[i].assistantValue * CRoleManager.g_oZhanLiFen[assistantProperties[i].property] / 10;
            }
        }
        return goldAddition;
    }

    #endregion
    #region 玩家网络接口,副将
    //判断是否出战
    public IcRole AssistantServantType(int iType)
    {
        // Checks only formation slots 0 to 5.
        for (int i = 0; i < 6; i++)
        {
            if (null != m_zhenServants[i] && m_zhenServants[i].GetServantTypeId() == iType)
                return m_zhenServants[i];
        }
        return null;
    }
   /// <summary>
   /// Same checks and packet as AddZhenServant except that the slot limit is 6 instead of
   /// CFormation.MAX_POS_NUM.
   /// </summary>
   public bool AddAssistantServant(IcRole pRole, int iIndex = -1)
    {
        if (iIndex >= 6)
            return false;

        //判断同样英雄不能同时入阵
        if (FindZhenServantType(pRole.GetTypeId()) != null)
        {
            IcMessageQueue.PushMessage(Language.Get("TextSameHero"));
            return false;
        }

        if (pRole.m_iZhenIndex >= 0)
            return false;
        if (iIndex < 0 && IsFullZhenServant())
            return false;
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet != null)
        {
            CG_CmdPacket cmd = pNet.BeginWrite();
            if (cmd != null)
            {
                cmd.WriteShort((short)(ECmdGroup.ECmdGroup_Role));
                cmd.WriteByte((sbyte)ERoleCmd.ERoleCmd_ZhenClick);
                cmd.WriteInt(pRole.m_iDataId);
                cmd.WriteByte((sbyte)iIndex);
                if (pNet.Send(cmd))
                {
                    if (iIndex > 1)
                        CGameWorld.GetTaskManager().CheckFinishedUITask();
                    if (m_pNowZhuZhan == pRole)
                    {
                        MyZhuZhanServant = 0;
                        m_pNowZhuZhan = null;
                    }
                    return true;
                }
            }
        }
        return false;
    }
    #endregion
}
