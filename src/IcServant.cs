/*
 * Runs a companion role's skill choice and its death and resurrection handling on top of IcRole.
 * SortActiveSkill fills the three-slot activeSkill array from the skill pack and counts cure
 * skills in it. SelectActiveSkill and SelectCureSkill then step round-robin through those slots,
 * each with its own cursor, so both read whatever SortActiveSkill last stored. SelectSkillByAI
 * falls back to the ordinary skills when the current active slot gives nothing. OnPreDead decides
 * whether to hide the fight UI and may trigger the next fight servant, OnDead hands the death to
 * the manager for the current map type, and OnResurrect either sends a resurrection packet or
 * returns to the main city, depending on online state and map.
 */
using System;
using UnityEngine;

/// <summary>
/// 伙伴角色类
/// </summary>
public class IcServant : IcRole
{
    // 轮换使用整型的变量更好点
    int m_curActiveSkillIdx;       // 伙伴的轮换技能
    /// <summary>
    /// Cursor for SelectCureSkill. It is kept apart from the active-skill cursor, so cure and
    /// attack selection each cycle through the same three slots independently.
    /// </summary>
    int m_curCureSkillIdx;       // 治疗技能
    /// <summary>
    /// Next ordinary-skill slot (0..2) that SelectOrdinarySkill will try. It persists between
    /// calls, so each call resumes where the previous one stopped.
    /// </summary>
    int curSearchIndex;

    // ------------------------------------------------------------------------
    public IcServant()
    {
    }

    // ------------------------------------------------------------------------
    public override void SortActiveSkill()
    {
        // With no skill pack, all slots are cleared and the cure count is reset, so the selectors
        // find no usable skill.
        if (null == m_pSkillpack)    // 头像伙伴的实体尚未创建
        {
            Array.Clear(activeSkill, 0, 3);
            m_cureActiveSKill = 0;
            return;
        }

        // n counts accepted skills, and accepted skills are packed to the front. Each slot i is
        // cleared before any write to index n, and n never exceeds i. Example: slot 0 at level 0
        // with slots 1 and 2 valid gives activeSkill = [s1, s2, null].
        int n = 0;
        for (int i = 0; i < 3; ++i)
        {
            activeSkill[i] = null;

            if (GetActiveSkill(i) > 0)
            {
                CBaseSkill pSkill = m_pSkillpack.FindSkill(GetActiveSkill(i));
                if (null != pSkill)
                {
                    // Skills at level below 1 are treated as not learned and skipped.
                    if (pSkill.m_iLevel < 1)
                        continue;

                    // Skills whose accept state has bit 128 set are also left out of the rotation.
                    if (CUtil.IsBitSet(pSkill.GetSkillInfo().m_nAcceptState, 128L))
                        continue;

                    activeSkill[n++] = pSkill;
                    if (pSkill.IsCure())
                        ++m_cureActiveSKill;
                }
            }
        }

        // After sorting with CompByCoolDown, the indices the selectors step through follow the
        // sorted order, not the GetActiveSkill order.
        Array.Sort<CBaseSkill>(activeSkill, new CompByCoolDown());
    }

    public override CBaseSkill SelectActiveSkill()
    {
        // The cursor is wrapped before use and advanced after it, so successive calls visit slots
        // 0,1,2,0,... A call that lands on an empty slot, a pure-cure skill or a skill whose
        // GetCoolDownState reports true returns null without trying another slot.
        m_curActiveSkillIdx %= 3;
        CBaseSkill pSkill = activeSkill[m_curActiveSkillIdx++];
        float curTime, totalTime;
        if (pSkill != null && !pSkill.IsPureCure() && !pSkill.GetCoolDownState(out curTime, out totalTime))
            return pSkill;

        return null;
    }

    public override CBaseSkill SelectCureSkill()
    {
        // If SortActiveSkill counted no cure skills, null is returned at once and the cure cursor
        // does not move.
        if (0 == m_cureActiveSKill)
            return null;

        // This uses the same round-robin as SelectActiveSkill but with its own cursor, and only
        // IsCure skills that are off cooldown qualify.
        m_curCureSkillIdx %= 3;
        CBaseSkill pSkill = activeSkill[m_curCureSkillIdx++];

        float curTime, totalTime;
        if (pSkill != null && pSkill.IsCure() && !pSkill.GetCoolDownState(out curTime, out totalTime))
            return pSkill;

        return null;
    }

    private CBaseSkill SelectOrdinarySkill()
    {
        CBaseSkill pSkill = null;
        // Tries at most three ordinary slots, starting at curSearchIndex and wrapping mod 3.
        // Example: with curSearchIndex 2, slot 2 empty and slot 0 usable, slots 2 and 0 are tried
        // and the cursor ends at 1.
        for (int i = 0; i < 3; ++i)
        {
            int skillId = GetOrdinarySkill(curSearchIndex);
            curSearchIndex = (curSearchIndex + 1) % 3;

            if (skillId < 1)
                continue;

            // m_pSkillpack is used here without a null check; SelectSkillByAI only calls this
            // method after confirming the pack exists.
            pSkill = m_pSkillpack.FindSkill(skillId);
            if (pSkill != null && !pSkill.IsPureCure())
            {
                break;
            }
        }

        return pSkill;
    }

    public override CBaseSkill SelectSkillByAI()
    {
        CBaseSkill pSkill = null;
        // Active skills take priority, and ordinary skills are tried only when the current active
        // slot yields nothing. Without a skill pack the result is null.
        if (m_pSkillpack != null)
        {
            pSkill = SelectActiveSkill();
            if (pSkill != null)
                return pSkill;

            pSkill = SelectOrdinarySkill();
        }

        return pSkill;
    }

    // ------------------------------------------------------------------------
    public override void OnPreDead()
    {
        base.OnPreDead();

        // bHideUI starts true when every fight servant is dead, but it is cleared if the map's
        // monsters are all dead as well.
        bool bHideUI = CGameWorld.MainRole().IsAllFightServantDead();
        if (bHideUI && CGameWorld.GetMap().IsMonsterAllDead())
        {
            bHideUI = false;
        }

        // Extra steps apply only to the born servant. Online client dungeons that are not arena or
        // arena-tower maps raise the reconnect-waiting flag, a killer message is queued, and on a
        // born map the UI is hidden regardless.
        bool bBornRole = CGameWorld.MainRole().IsBornServant(this);
        if (bBornRole)
        {
            if (CGameWorld.IsGameOnline())
            {
                if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap() && !CGameWorld.GetMap().IsArenaMap()
                    && !CGameWorld.GetMap().IsArenaTowerMap())
                {
                    CGameWorld.GetMap().m_bShowReconnectWaitingUI = true;
                }
            }

            // 显示被谁击杀的提示信息
            if (null != m_killedBy)
            {
                // The template gets two arguments: this role's name first, then the killer's name.
                string szMsg = string.Format(Language.Get("KilledByTip"), GetName(), m_killedBy.GetName());
                IcMessageQueue.PushMessage(szMsg);
            }

            // 城战中，主人公死亡，立刻隐藏UI.
            if (CGameWorld.GetMap().IsBornMap())
            {
                bHideUI = true;
            }
        }

        // In client dungeons, both star events are recorded only when this data id maps to one of
        // the main role's servants.
        if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap())
        {
            // 角色死亡星级评价
            IcRole pRole = CGameWorld.MainRole().GetServantByDataId(m_iDataId);
            if (pRole != null)
            {
                CGameWorld.GetMap().DoStarEvent(eStarEventType.EventHeroDead, 0, 0);
                CGameWorld.GetMap().DoStarEvent(eStarEventType.EventPlayerHp, 0, 0);
            }

            // 主人公死亡，切换伙伴后，下一个出场的伙伴也已死亡，则点击出场伙伴按钮。
            if (this == CGameWorld.FightRole())
            {
                // 非复活技能复活
                if (false == CanReliveViaSkill())
                {
                    // When the dying role was the fighting role and cannot relive through a skill,
                    // the fight UI's button for an alive fight servant is triggered, as a player
                    // click would do.
                    IcRole pRoleAuto = CGameWorld.MainRole().GetAliveFightServant();
                    if (null != pRoleAuto)
                    {
                        int index = 0;
                        if (CGameWorld.MainRole().GetFightServantIndex(pRoleAuto, out index))
                        {
                            IcFightUIMessage fightUiMes = IcCommonUIManager.Instance.FightUIMessageManage;
                            if (fightUiMes != null)
                            {
                                fightUiMes.TriggerServantButton(index);
                            }
                        }
                    }
                }
            }
        }

        // Hiding happens only online and off arena maps. It clears the win flag, closes the window
        // for the map type and, in client dungeons, sends a resurrection request with 1019.
        if (bHideUI && CGameWorld.GetMap() != null && !CGameWorld.GetMap().IsArenaMap() && CGameWorld.IsGameOnline())
        {
            IcCommonUIManager.Instance.IsWin = false;
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
            if (CGameWorld.GetMap().IsClientDungeonMap())
            {
                CGameWorld.GetSceneManager().SendResurrection(1019);
            }
        }
    }

    // ------------------------------------------------------------------------
    public override void OnDead()
    {
        // When a skill can revive this role, the base death handling and all map handling are
        // skipped.
        if (CanReliveViaSkill())
            return;

        base.OnDead();

        // If there is no map, only the base handling has run.
        CBaseMap pMap = CGameWorld.GetMap();
        if (null == pMap)
        {
            return;
        }

        // Map checks run in order and the first match wins. For example, an arena map never
        // reaches the born-servant branch below.
        if (pMap.IsArenaMap() || pMap.IsGuildLuanZhanMap())
        {
            CGameWorld.GetArenaDataManage().OnBattleRoleDead();
        }
        else if (pMap.IsChallengeMap())
        {
            CGameWorld.GetChallengeManage().OnBattleRoleDead(m_iDataId);
        }
        else if (pMap.IsArenaTowerMap())
        {
            IcArenaTower.Instance.OnBattleRoleDead();
        }
        else if (pMap.IsYuanZhengOrShiLianMap())
        {
            // Only the death of the current fight role matters here. An alive fight servant takes
            // its place; if there is none, the expedition or trial ends as a loss.
            if (m_iDataId == CGameWorld.FightRole().m_iDataId)
            {
                IcRole role = CGameWorld.MainRole().GetAliveFightServant();
                if (null != role)
                {
                    CGameWorld.SetFightRole(role, true);
                }
                // 没有可出战角色，挑战失败
                else
                {
                    if (pMap.IsYuanZhengMap())
                    {
                        pMap.YuanZhengEnd(false);
                    }
                    else
                    {
                        pMap.ShiLianEnd(false);
                    }
                }
            }   
        }
        else if (CGameWorld.MainRole().IsBornServant(this))
        {
            // For the born servant, normal client dungeons need no action. World boss and task
            // maps switch auto-fight off.
            if (pMap.IsNormalClientDungeonMap())
            {
                // 普通副本单机总是可以复活
            }
            else if (pMap.IsWorldBossMap() || pMap.IsTaskMap())
            {
                IcFightUIMessage fightUiMes = IcCommonUIManager.Instance.FightUIMessageManage;
                if (null != fightUiMes)
                {
                    fightUiMes.SetAutoFight(false);
                }
            }
        }
        else
        {
            // For any other servant, offline play sets the born servant as the fight role
            // directly, while online play sends a change request with its data id.
            if (!CGameWorld.IsGameOnline())
            {
                CGameWorld.SetFightRole(CGameWorld.MainRole().GetBornServant(), true);
            }
            else
            {
                // 主人公死亡切换英雄出战处理
                IcRole bornRole = CGameWorld.MainRole().GetBornServant();
                if (null != bornRole)
                {
                    CGameWorld.GetRoleManager().SendChangeFightServant(bornRole.m_iDataId);
                }
                else
                {
                    IcLog.LogWarning("IcServant OnDead, BornServant is null.", null);
                }
            }
            // This flag is set on both paths, including online when the born servant is null.
            CGameWorld.GetGameHandler().m_bSwitchHeroByDead = true;
        }
    }

    // ------------------------------------------------------------------------
    public override void OnResurrect(int type)
    {
        base.OnResurrect(type);

        // 主人公复活
        if (CGameWorld.MainRole().IsBornServant(this))
        {
            // 联网
            if (CGameWorld.IsGameOnline())
            {
                // Online and off client dungeons, the server is sent opcode 1019 followed by one
                // type byte.
                if (CGameWorld.GetMap() != null && !CGameWorld.GetMap().IsClientDungeonMap())
                {
                    CNet network = CGameWorld.GetApp().MapNet;
                    if (null != network)
                    {
                        CG_CmdPacket packet = network.BeginWrite();
                        if (null != packet)
                        {
                            // Only type 1 is sent as 1, and it caches the dead scene id first.
                            // Every other type is sent as 0.
                            sbyte resurrgectType = 0;
                            if (type == 1)
                            {
                                resurrgectType = 1;                 // 0：原地复活，1：回主城复活
                                CGameWorld.MainRole().CacheDeadSceneId();
                            }

                            packet.WriteShort(1019);           // 战斗角色复活
                            packet.WriteByte(resurrgectType);
                            network.Send(packet);
                        }
                    }
                }
                else if (type == 0)
                {
                    // Online in a client dungeon, or with no map, type 0 returns to the main city
                    // locally instead of sending a packet.
                    CGameWorld.GetSceneManager().ReturnToCity();
                }
            }
            // 单机
            else
            {
                if (type == 0)
                {
                    CGameWorld.GetSceneManager().ReturnToCity();
                }
            }
        }
        // 伙伴在主人公死亡后复活，由主人公复活处理
        else
        {
            // 联网
            if (CGameWorld.IsGameOnline())
            {
                // Non-born servants act only when online, returning to the city for type 0 when
                // the map is null or a client dungeon. Offline they do nothing here.
                if ((CGameWorld.GetMap() == null || CGameWorld.GetMap().IsClientDungeonMap()) && type == 0)
                {
                    CGameWorld.GetSceneManager().ReturnToCity();
                }
            }
        }
    }

    // ------------------------------------------------------------------------
    public override void Resurrect()
    {
        base.Resurrect();
    }

    protected override void CheckAfterEntityLoaded()
    {
        // 状态检测
        for (int i = 0; i < 3; ++i)
        {
            // For each ordinary skill with an id of 1 or more that the role has, HasState is
            // queried with its action state unless state attribute 4 is set.
            int skillId = GetOrdinarySkill(i);

            if (skillId < 1)
                continue;

            CBaseSkill pSkill = FindSkill(skillId);
            if (pSkill != null)
            {
                bool changeModeByHeightToHeavenWolrd = IsStateAttr(4L);      // 天界下的妖兽攻击以最终形态查看

                if (false == changeModeByHeightToHeavenWolrd)
                {
                    eAnimatorState idleAction = pSkill.GetActionState();
                    HasState(idleAction);
                }
            }
        }
    }
}
