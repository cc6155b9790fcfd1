/*
 * Implements a status buff attached to an owner role. Init plays the buff's appear effect and
 * motion, then applies it through UseSkillTaget, which rolls whether the state change takes hold
 * and applies attribute and scale changes. Update deletes the buff when its time runs out. At each
 * interval it runs a tick: effect buffs heal or damage, or spread ("GanRan") to roles around the
 * owner, while impact buffs only check for their end. Clear undoes what UseSkillTaget changed, and
 * Delete may spawn a clone of the caster one frame later.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcSkillBuf : CBaseSkill
{
    /// <summary>
    /// Runs only for buffs with the AddClone flag and a positive caster id. The clone appears with
    /// a 50% chance, because Random.Range(0, 2) on ints returns 0 or 1 and a 1 ends the coroutine.
    /// </summary>
    System.Collections.IEnumerator HatchOnDelete()
    {
        yield return null;

        // 增加复制附身魂的逻辑
        if (IsOtherEven((int)eOtherEven.AddClone) && mCasterId > 0)
        {
            int rand = Random.Range(0, 2);
            if (rand > 0)
            {
                yield break;
            }

            IcRole pCaster = CGameWorld.GetRoleManager().GetRole(mCasterId);
            if (pCaster != null)
            {
                int iRoleType = this.GetAttr((int)eSkillFunctionType.AddClone);
                long roleId = CGameWorld.GetApp().CreateId();
                IcRole summonRole = CGameWorld.GetRoleManager().CreateRole(iRoleType, roleId, false, pCaster is IcServant, true);
                if (summonRole != null)
                {

                    summonRole.m_initPosition = m_owner.CalcSummonPosition(2f);
                    summonRole.m_initRotation = m_owner.GetRotation();
                    pCaster.CopyDataToSummonRole(summonRole);

                    // The clone follows the caster only after its model has loaded.
                    IcRole.OnLoaded onRoleLoaded = delegate (IcRole r) {
                        r.SetFollowTarget(pCaster);
                    };
                    summonRole.OnRoleLoaded += onRoleLoaded;

                    summonRole.SetPlayerType(ERoleType.EROLE_CLONE);
                    int casterLvl = pCaster.GetAttr((int)IPD.LEVEL);
                    int casterHP = pCaster.GetAttr((int)IPD.HP);
                    // Clone HP is a per-mille share of caster HP that grows with level. At level
                    // 20, coe is 90, so a caster with 5000 HP gives a clone 5000*90/1000 = 450 HP.
                    // The same coe is also stored as the clone's scale.
                    int coe = 10 + 4 * casterLvl;
                    int hp = (int)(casterHP * coe / 1000f);
                    summonRole.SetAttr((int)IPD.HP, hp);
                    summonRole.SetAttr((int)IPD.MAX_HP, hp);

                    // 克隆体会继承缩放比例
                    summonRole.SetAttr((int)eAttrType.CloneScale, coe);

                    // 克隆伤害比例
                    int rate = GetValidAttr((int)eAttrType.a_physical);
                    // The clone's attack attribute is floored at 1000.
                    rate = Mathf.Max(1000, rate);
                    summonRole.SetAttr((int)IPD.ATTACK, rate);

                    summonRole.InitAI();

                    // 传递skill
                    for (int i = 0; i < summonRole.m_oUseSkill.Count; i++)
                    {
                        // Re-learns each skill the clone already lists at level 1.
                        CBaseSkill pSkill = summonRole.m_oUseSkill[i];
                        if (pSkill != null)
                        {
                            summonRole.LearnSkill(pSkill.m_iTypeId, 1);
                        }
                    }

                    summonRole.SetAutoFight(true);
                    // The clone lives as long as the buff's SKILL_LASTTIME attribute.
                    float liveTime = this.GetAttr((int)SkillAttr.SKILL_LASTTIME);
                    summonRole.SetLiveTime(liveTime);
                }
            }
        }
    }

    public override void Delete()
    {
        base.Delete();
        // base.Delete runs first; the clone step is deferred through the world coroutine manager
        // and starts with a one-frame yield.
        CGameWorld.GetCoroutineManager().StartCoroutine(HatchOnDelete());
    }



    public override void Init()
    {
        if (m_owner == null)
        {
            return;
        }

        int appear = GetAttr((int)eSkillFunctionType.Appear);
        if (appear > 0)
        {
            GameObject nodeObject = null;
            IcEffectParam param = CGameWorld.GetEffectManager().GetEffectParam(appear);
            if (param != null)
            {
                nodeObject = m_owner.GetNode(param.m_node);
                m_followOwnerEffectId = CGameWorld.GetEffectManager().AddEffectFollow(appear, nodeObject, m_owner, GetLastTime());
            }
        }

        int motion = GetAttr((int)eSkillFunctionType.Motion);
        if (motion != 0)
        {
            m_owner.SetAttackAttr(motion, GetLastTime());
        }

        // The caster becomes the source, and the owner the target, of the buff's first
        // application.
        UseSkillTaget(GetCaster(), m_owner, false);
    }

    /// <summary>
    /// With EFFECT_CENTER the buff is redirected onto the caster, and a missing caster fails with
    /// -1. A hurt type of 0 on a non-cure buff posts an empty HP event and applies nothing. Any
    /// other result except a miss applies attributes, scale and first life/mp.
    /// </summary>
    public override int UseSkillTaget(IcRole pPlayer, IcRole pTagetPlayer, bool bHost = false)
    {
        if (pTagetPlayer == null || GetSkillInfo() == null)
        {
            return -1;
        }

        // Self.
        if (GetEffectObject() == eEffectObject.EFFECT_CENTER)
        {
            if (pPlayer == null)
            {
                return -1;
            }
            pTagetPlayer = pPlayer;
        }

        int hurtType = SkillDamage(pPlayer, pTagetPlayer, true);
        if (hurtType == 0 && !IsOtherEven((int)eOtherEven.CRE_Cure))
        {
            pTagetPlayer.AddHpEvent(eHpEventType.none, 0, 0, 0, pPlayer, this);
            return 0;
        }

        // 持续时间开始
        this.SetSkill_StartTime();

        if (hurtType != (int)eSkillHurtType.TYPE_Miss)
        {
            // The state-change chance is Prob plus 5 for each level the skill is above the target.
            // With Prob 30, skill level 12 and target level 10, the chance is 40, so
            // Random.Range(0, 100) < 40 succeeds 40% of the time. A value of 100 or more always
            // succeeds.
            int iProb = GetValidAttr((int)eSkillFunctionType.Prob) + (m_iLevel - pTagetPlayer.GetAttr((int)IPD.LEVEL)) * 5;
            if (iProb >= 100 || UnityEngine.Random.Range(0, 100) < iProb)
            {
                this.ChangeApearance();
                this.ChangeRoleState(pPlayer);
                // Clear reverses state and appearance only when this flag is set, that is, only
                // when the roll succeeded.
                m_bEffectWork = true;
            }

            this.ChangeRoleAttr();
            ChangeModelScale();
            this.AddLifeMpFirst(pPlayer, pTagetPlayer);

            if (GetSkillInfo().IsEven((int)eOtherEven.ChangeTarget))
            {
                // The target's m_pSuoDingAttack is pointed at the caster; Clear resets the owner's
                // value to null.
                pTagetPlayer.m_pSuoDingAttack = pPlayer;
            }
        }
        return 0;
    }

    /// <summary>
    /// Runs the reverse of UseSkillTaget: state and appearance only if the roll took hold, then
    /// attributes, scale, forced target and follow effect.
    /// </summary>
    public override void Clear()
    {
        if (m_owner == null)
        {
            return;
        }

        if (m_bEffectWork)
        {
            this.DecRoleState();
            this.RestoreAppearance();
        }
        this.DecRoleAttr();
        m_bEffectWork = false;

        InvertChangeModelScale();

        // 在删除状态或buff时 看一下 目标是否为挂载上去的目标 如果是则取消
        if (GetSkillInfo().IsEven((int)eOtherEven.ChangeTarget) && m_owner)
        {
            m_owner.m_pSuoDingAttack = null;
        }

        RemoveFollowOwnerEffect();

        // 动作效果.
        if (m_eClassType == eClassType.CS_EFFECT && GetEffectObject() == eEffectObject.EFFECT_CENTER)
        {
            // 如果 控制角色的状态跟 技能要改变的状态是一样的 而且是使用动作效果的
            // 这里时候要重设为默认状态
            eAnimatorState defaultState = m_owner.GetDefaultToState();
            eAnimatorState pCurrentState = m_owner.GetState();

            // The owner returns to its default animator state only when GetToState permits moving
            // there from the current state.
            if (m_owner.GetToState(pCurrentState, ref defaultState))
            {
                m_owner.ChangeState(defaultState);
            }
        }
    }

    /// <summary>
    /// Once the remaining time drops below zero, the buff deletes itself. Otherwise nothing happens
    /// until the interval elapses; the interval then restarts and one tick runs for effect or
    /// impact buffs.
    /// </summary>
    public override void Update()
    {
        if (IsDelete())
        {
            return;
        }

        if (m_owner == null)
        {
            return;
        }

        // 结束运行
        if (GetRemainTime() < 0)
        {
            Delete();
            return;
        }

        if (GetRemainSpaceTime() > 0)
        {
            return;
        }
        this.SetSkill_SpaceTime();

        if (m_eClassType == eClassType.CS_EFFECT)
        {
            if (LoopCountEffect(m_owner))
            {
                Delete();
            }
        }
        else if (m_eClassType == eClassType.CS_IMPACT)
        {
            if (LoopCountImpct(m_owner))
            {
                Delete();
            }
        }
    }

    bool LoopCountImpct(IcRole pPlayer)
    {
        // 结束运行
        if (CheckEndBufState(pPlayer))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A NotLose buff damages or heals roles around the owner. Any other buff applies life/mp to
    /// the owner from the caster, and when that returns true with HIT_STOP, the owner's attackers
    /// are cleared. A GanRan buff then also spreads.
    /// </summary>
    bool LoopCountEffect(IcRole pPlayer)
    {
        // 结束运行
        if (CheckEndBufState(pPlayer))
        {
            return true;
        }

        if (CheckSkipThisTurn(pPlayer))
        {
            return false;
        }

        if (GetEndDo() == (int)eSkillEndDo.NotLose)
        {
            DamageRound(pPlayer);
        }
        else
        {
            if (AddLifeMp(pPlayer, GetCaster()) && GetHitState() == (int)eSkillHitState.HIT_STOP)
            {
                // 攻击的 仙侍 死亡
                pPlayer.ClearAttackedMe();
            }

            if (GetEndDo() == (int)eSkillEndDo.GanRan)
            {
                GanRanRound(pPlayer);
            }
        }

        return false;
    }

    /// <summary>
    /// Ends the buff only when the player is null.
    /// </summary>
    bool CheckEndBufState(IcRole pPlayer)
    {
        if (pPlayer == null)
        {
            return true;
        }

        int mustState = GetSkillInfo().m_nMustState;

        return false;
    }

    /// <summary>
    /// RestMp buffs skip their tick while the owner is in a run state.
    /// </summary>
    bool CheckSkipThisTurn(IcRole pPlayer)
    {
        if (pPlayer == null)
        {
            return true;
        }

        // 休息状只能加气补状态
        if (IsOtherEven((int)eOtherEven.RestMp))
        {
            if (pPlayer.IsInState(eAnimatorState.arun) || pPlayer.IsInState(eAnimatorState.run))
            {
                return true;
            }
        }
        return false;
    }

    void DamageRound(IcRole caster)
    {
        if (caster == null)
        {
            return;
        }

        List<IcRole> targets = GetRoundTargets(caster);
        if (targets != null && targets.Count > 0)
        {
            foreach (IcRole target in targets)
            {
                DamageRoundTarget(caster, target);
            }
        }
    }

    /// <summary>
    /// Cure buffs heal each target; other buffs deal damage, and a hurt type of 0 posts an empty HP
    /// event.
    /// </summary>
    void DamageRoundTarget(IcRole caster, IcRole target)
    {
        if (caster == null || target == null)
        {
            return;
        }

        if (IsCure())
        {
            AddLifeMp(target, caster);
        }
        else
        {
            int hurtType = SkillDamage(caster, target);
            if (hurtType == 0)
            {
                target.AddHpEvent(eHpEventType.none, hurtType, 0, 0, caster, this);
            }
        }
    }

    // 赶人 技能.
    void GanRanRound(IcRole caster)
    {
        if (caster == null || !caster.IsAlive())
        {
            return;
        }

        List<IcRole> targets = GetRoundTargets(caster);
        if (targets != null && targets.Count > 0)
        {
            foreach (IcRole target in targets)
            {
                GanRanRoundTarget(caster, target);
            }
        }
    }

    /// <summary>
    /// Each eligible target gets a copy of this buff carrying the spreader as its caster. That
    /// target's next GanRan time is set three buff lengths ahead, so a 2-second buff blocks it for
    /// 6 seconds.
    /// </summary>
    void GanRanRoundTarget(IcRole caster, IcRole target)
    {
        if (caster == null || target == null)
        {
            return;
        }

        // 赶人
        if (target.CanGanRanBy(caster, m_iTypeId))
        {
            CBaseSkill pCopy = CreateCopy();
            pCopy.mCasterId = caster.GetId();
            target.AddBuf(pCopy);
            target.m_nextGanRanTime = Time.time + GetLastTime() * 3;
        }
    }

    /// <summary>
    /// Gathers up to 100 roles in a full circle of the damage range around the caster. The circle
    /// is drawn when debug drawing is on.
    /// </summary>
    List<IcRole> GetRoundTargets(IcRole caster)
    {
        if (caster == null)
        {
            return null;
        }

        // 检测目标
        int maxRoleCount = 100;
        float damageAngle = 360;

        List<IcRole> targets = CGameWorld.GetRoleManager().GetTargetsInRange(caster.GetPosition(),
            GetDamageRange(), damageAngle, caster.GetForward(), maxRoleCount, m_pAttrInfo.m_eSkillEffectType, caster);

        // debug.
        if (IsDrawDebug())
        {
            if (damageAngle >= 360)
            {
                IcDebugGizmos.DrawCircle(caster.GetPosition(), GetDamageRange());
            }
            else
            {
                IcDebugGizmos.DrawArc(caster.GetPosition(), caster.GetForward(), GetDamageRange(), damageAngle);
            }
        }
        DrawTargets(targets);

        return targets;
    }
}
