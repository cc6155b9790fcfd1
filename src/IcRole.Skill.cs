/*
 * Starts, validates and displays a role's skills, and sets up the animator, audio channels and
 * animation state machine that casting depends on. A cast begins at UseSkill(int). It runs locally
 * when the game is offline or the map is a client dungeon, and otherwise goes to the fight
 * manager. Local casts pass through the full UseSkill overload or the ext-skill coroutine, which
 * set cooldown time, build a per-cast skill object and switch the state machine into the skill's
 * animation state. The ShowUseSkill, UseSkillImmediate and ServerUseSkill paths replay or apply
 * skills without those checks. Shared state includes m_pStateMachine, which InitStateMachine must
 * create before any cast can succeed, plus m_skillCoolDown, m_useExtSkillHandler,
 * m_iSkillAttackAreaEffect and m_audioSource.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class IcRole : CBaseCreature
{
    /// <summary>
    /// 使用技能,返回值: -1:错误，0:请求同步, 1:找不到技能, 2:动作状态错误
    /// </summary>
    public int UseSkill(int skillId)
    {
        int ret = -1;
        // Local resolution happens only when offline or on a client dungeon map. Otherwise only
        // the current fight role forwards to the fight manager, and any other role keeps the
        // initial -1.
        if (CGameWorld.IsGameOnline() == false || (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap()))
        {
            CBaseSkill skill = null;
            if (GetPSkill() != null)
            {
                skill = GetPSkill().FindSkill(skillId);
            }
            if (skill)
            {
                eAnimatorState state = skill.GetActionState();
                // The state check here passes true, unlike the full overload which passes false.
                // Only a result of exactly 1 lets the cast proceed.
                int ret1 = TryChangeState(state, true);
                if (ret1 == 1)
                {
                    // Ext skills are handed to the coroutine-driven path and report 0 at once,
                    // before any of their own checks have run. Their failures show up later only
                    // as an AI phase change.
                    if (skill.IsExtSkill())
                    {
                        UseExtSkill(skill, (IcRole)GetAttackTarget());
                        ret = 0;
                    }
                    else
                    {
                        // No position or explicit target is passed. The full overload therefore
                        // picks a target itself and faces along the current forward vector.
                        ret = UseSkill(skill, Vector3.zero, GetForward(), null);
                    }
                }
                else
                {
                    ret = 2;
                }
            }
            else
            {
                ret = 1;
                IcLog.LogWarning(string.Format("skill {0} not found", skillId));
            }
        }
        else
        {
            if (this == CGameWorld.FightRole())
            {
                ret = CGameWorld.GetFightManager().UseSkill(skillId);
            }
        }
        return ret;
    }
    /// <summary>
    /// 使用技能,返回值: 0:成功; 1:条件不满足; 4:mp不足; 5:内cd未完成; 6: 外cd未完成; 7招式不存在; 8需找目标
    /// 后4条为客户端提示
    /// </summary>
    public int UseSkill(CBaseSkill temp, Vector3 position, Vector3 dir, IcRole target)
    {
        int ret = -1;

        // The state machine is checked because every later branch ends in TryChangeState or
        // ChangeState. A role whose InitStateMachine found no states can never cast.
        if (temp == null || m_pStateMachine == null)
        {
            return -1;
        }

        int moveState = temp.GetJoystickState();
        // The joystick state decides whether the caster is stopped when the skill fires. Only ALL
        // and TURN keep movement.
        bool skillCanMove = (moveState == (int)EJoystickState.ALL || moveState == (int)EJoystickState.TURN);

        eAnimatorState skillState = temp.GetActionState();

        // 自身状态是否能够使用技能
        if (!TryUseSkill(temp.IsMagic()))
        {
            return 4;
        }

        // Any non-zero code from the skill's own check, such as mp or cooldown codes, is returned
        // to the caller unchanged.
        ret = temp.TryUseSkill(true);
        if (ret != 0)
        {
            return ret;
        }

        // 动作状态是否符合要求
        if (TryChangeState(skillState, false) != 1)
        {
            return 2;
        }

        // 目标
        IcRole target2 = null;
        eEffectObject effectObj = temp.GetEffectObject();
        // Target handling applies only to single-friend, enemy, and target-centred scene skills.
        // Every other effect object goes straight to TryUseSkillTarget with a null target.
        if (effectObj == eEffectObject.EFFECT_SINGLE_FRIEND || effectObj == eEffectObject.EFFECT_ENEMY
            || (effectObj == eEffectObject.EFFECT_SCENE && temp.IsOtherEven((int)eSkillOtherEven.kSKILL_OE_SCENE_TARGET_CENTER)))
        {
            if (target != null)
            {
                // Range is not checked in drama mode, so a passed target is used even when far
                // away.
                if (CGameWorld.GetApp().IsDrama() == false)
                {
                    if (!temp.IsTargetInAttackRange(target))
                    {
                        // The caster is set to move toward the target, and 8 tells the caller the
                        // skill did not fire yet.
                        SetSkillTarget(temp, target);  // 跑位
                        return 8;
                    }
                }
                target2 = target;
            }
            else
            {
                // target==null
                if (temp.GetEndDo() == 1 || temp.GetEndDo() == 2)
                {
                    // 冲锋一个敌人
                    float skillAngle = temp.GetAttackAngle(this.IsControlledByAI());
                    List<IcRole> targets = CGameWorld.GetRoleManager().GetTargetsInRange(GetPosition(),
                        temp.GetAttackRange(), skillAngle, GetForward(), temp.GetValidAttr((int)ROLE_ATTR.ROLE_ATTR_STATE),
                        temp.GetEffectType(), this);
                    if (targets != null && targets.Count > 0)
                    {
                        target2 = targets[0];
                    }
                }
                else
                {
                    target2 = temp.CalcTarget();
                }

                if (target2 != null)
                {
                    // 转身找目标
                    dir = (target2.GetPosition() - GetPosition()).normalized;
                }
                else
                {
                    // 找剩下玩家最近的找目标
                    if (m_notUsingTargetingSystem == false && m_pTargSys != null)
                    {
                        if (temp.IsOtherEven((int)eSkillOtherEven.kSKILL_OE_TELEKILL))
                        {
                            target2 = m_pTargSys.GetTeleKillTarget();
                        }
                        else if (temp.IsDoubleEdge())
                        {
                            target2 = m_pTargSys.FindDoubleEdgeTarget();
                        }
                        else
                        {
                            target2 = m_pTargSys.GetTarget(temp.IsPureCure());
                        }
                    }
                    if (target2 != null)
                    {
                        SetSkillTarget(temp, target2);  // 跑位
                        return 8;
                    }
                    // Resurrect skills with no candidate show a red chat message and fail with -1,
                    // without consuming cooldown.
                    if (temp.IsOtherEven((int)eSkillOtherEven.SKILL_OE_RESURRECT))
                    {
                        string msg = IcColorDB.GetColorFormatStr(Color.red, Language.Get("NoDeadUnitToRevive"));
                        IcChatUIData.PushMessage(msg, "");
                        return -1;
                    }

                    // 如果目标不存在，以目标为中心的场景技能施放在自身上
                    if (effectObj == eEffectObject.EFFECT_SCENE && temp.IsOtherEven((int)eSkillOtherEven.kSKILL_OE_SCENE_TARGET_CENTER))
                    {
                        target2 = this;
                    }
                    else
                    {
                        // Without a target, any end-do other than 2 still plays through
                        // ShowUseSkill and starts cooldown, returning 0 early. This skips the
                        // copy, damage factor and cached-target setup below. End-do 2 falls
                        // through with a null target.
                        if (temp.GetEndDo() != 2)
                        {
                            ShowUseSkill(temp);
                            if (!skillCanMove)
                            {
                                StopMove();
                            }
                            temp.UseSkill();
                            m_skillCoolDown = Time.time;
                            return 0;
                        }
                    }
                }
            }
        }

        // 检查施放技能的条件
        if (!temp.TryUseSkillTarget(target2))
        {
            return -1;
        }

        IcStateParam param = new IcStateParam();
        param.mSkillEffectRotation = GetRotation();

        // The turn happens only when the skill asks for it and a direction exists. The effect
        // rotation then follows dir instead of the caster's current rotation.
        if (temp.NeedTurn() && dir != Vector3.zero)
        {
            TurnToAttack(dir);
            param.mSkillEffectRotation = Quaternion.LookRotation(dir);
        }

        // 激活内外cd, 转身
        temp.UseSkill();
        // Cooldown is started on temp before the copy is made, so the skill's own use state
        // changes even if CreateCopy fails and -1 is returned.
        m_skillCoolDown = Time.time;

        // Every per-cast field below, such as position, damage factor, end displacement, caster id
        // and cached targets, is written onto the object CreateCopy returns, not onto temp.
        CBaseSkill skill = temp.CreateCopy();
        if (skill == null)
        {
            IcLog.LogWarning(string.Format("skill {0} CreateCopy failed.", temp.m_iTypeId));
            return -1;
        }

        if (skill.m_eClassType == eClassType.CS_MAGIC)
        {
            IcAnimatorStateInfo stateInfo = GetAnimatorStateInfo(skillState);
            if (stateInfo != null)
            {
                // Magic damage is split evenly across the animation's hits. A state with hitCount
                // 4 gives factor 1 / 4 = 0.25 per hit, while 0 or 1 hits leave the factor
                // untouched.
                if (stateInfo.hitCount > 1)
                {
                    skill.m_skillDamageFactor = 1f / stateInfo.hitCount;
                }
            }
        }

        skill.mPosition = position;
        // Scene skills ignore the position argument. They centre on the caster, or on the chosen
        // target when they are target-centred and a target exists.
        if (effectObj == eEffectObject.EFFECT_SCENE)
        {
            // mPosition 视频中AE必须知道
            skill.mPosition = GetPosition();
            if (skill.IsOtherEven((int)eSkillOtherEven.kSKILL_OE_SCENE_TARGET_CENTER))
            {
                if (target2 != null)
                {
                    skill.mPosition = target2.GetPosition();
                }
            }
        }
        // Telekill moves the caster immediately to the rush position beside the target, before the
        // animation state changes, and clears the attack-move flag.
        if (target2 != null && skill.IsOtherEven((int)eSkillOtherEven.kSKILL_OE_TELEKILL))
        {
            Vector3 endPosition = CalcRushToPosition(target2);
            SetPosition(endPosition);
            SetStateAttr(ROLE_STATE.ROLE_STATE_ATTACK_MOVE_FLAG, false);
        }

        if (skill.GetEndDo() == 1)
        {
            skill.m_bDoEndDisplacement = true;
            // End-do 1 always ends at a teleport point derived from the attack range. End-do 2
            // rushes beside the target when there is one, and also caches the skill's calculated
            // target list.
            skill.m_casterEndPosition = CalcTelePortToPosition(skill.GetAttackRange());
        }
        else if (skill.GetEndDo() == 2)
        {
            skill.m_bDoEndDisplacement = true;
            if (target2 != null)
            {
                skill.m_casterEndPosition = CalcRushToPosition(target2);
            }
            else
            {
                skill.m_casterEndPosition = CalcTelePortToPosition(skill.GetAttackRange());
            }
            skill.CacheTargets(skill.CalcTargets());
        }

        skill.mCasterId = GetId();
        skill.CacheTarget(target2);
        param.mSkill = skill;
        // For skl6 the state duration comes from the skill's last-time attribute in milliseconds.
        // For example, 3000 gives param.duration 3.0 seconds.
        if (skillState == eAnimatorState.skl6)
        {
            param.duration = skill.GetAttr((int)SkillAttr.SKILL_LASTTIME) / 1000f;
        }
        param.mSkillEffectPosition = GetPosition();
        // The state change comes before DamageOnUseSkill and StopMove, so the skill state has
        // already been entered when those run.
        ChangeState(skillState, param);
        DamageOnUseSkill();
        if (!skillCanMove)
        {
            StopMove();
        }
        if (GetPlayerType() == ERoleType.EROLE_PLAYER)
        {
            // For players casting the skill in active slot 0, the unscaled time since the previous
            // such cast is reported to the skill manager. A previous use at 10.0 s and this one at
            // 10.8 s report 0.8. The first cast only stores the time, because the stored value is
            // not yet above zero.
            if (temp.m_iTypeId == this.GetActiveSkill(0))
            {
                if (m_fOldUseSkillTime > 0f)
                {
                    CGameWorld.GetSkillManager().SetUseSkillCd(temp.m_iTypeId, Time.unscaledTime - m_fOldUseSkillTime);
                }

                m_fOldUseSkillTime = Time.unscaledTime;
            }
        }

        return 0;
    }

    #region SingleRoleUseExtSkill

    // === 特殊技能，和普通技能区别是：
    // 1. 无外 CD
    // 3. 自己无动画状态
    // 4. 自己有 FollowEffect
    // 5. 使用技能有选择目标
    // 6. 一个特效
    // 7. 完全是 AI 控制
    // 环境类技能也有 2, 4, 7. 

    /// <summary>
    /// 使用技能, 单机游戏
    /// </summary>
    public void UseExtSkill(CBaseSkill temp, IcRole target)
    {
        // Only one ext-skill coroutine runs per role. A new request stops the running one before
        // starting another.
        if (m_useExtSkillHandler != null)
        {
            m_useExtSkillHandler.Stop();
        }
        SetAIPhase(eRoleFightAIPhase.usingSkill);
        m_useExtSkillHandler = new IcCoroutine(DoUseExtSkill(temp, target), true);
    }

    void SetAIPhase(eRoleFightAIPhase phase)
    {
        if (m_fight != null)
        {
            m_fight.SetAIPhase(phase);
        }
    }

    IEnumerator DoUseExtSkill(CBaseSkill skill, IcRole target)
    {
        // The liveness check repeats after every wait, because the role may die while the
        // coroutine is suspended.
        if (!IsAlive())
        {
            yield break;
        }

        SetAIPhase(eRoleFightAIPhase.usingSkill);

        // 检查，目标有没有了
        if (target == null || skill == null || !skill.IsExtSkill() || skill.m_pInfoExt == null)
        {
            // Failing validation returns the AI to target search, so it picks again instead of
            // staying stuck in the using-skill phase.
            SetAIPhase(eRoleFightAIPhase.findTarget);
            yield break;
        }

        if (CGameWorld.GetDebugGizmos().m_drawSkill)
        {
            IcDebugGizmos.DrawCircle(target.GetPosition(), 1f, IcColorDB.red, 0.5f, 2f);
        }

        int rt = TryUseExtSkill(skill);
        if (rt != 0)
        {
            SetAIPhase(eRoleFightAIPhase.findTarget);
            yield break;
        }

        Vector3 enemyPosition = target.GetPosition();
        Vector3 myPosition = GetPosition();
        Vector3 dir = enemyPosition - myPosition;
        // Flattening the direction keeps turns and the area indicator horizontal when the target
        // stands higher or lower.
        dir.y = 0f;
        dir = dir.normalized;
        float aniSpeed = GetAttackSpeed();

        CSkillInfoExt infoExt = skill.m_pInfoExt;

        // PRE 动作
        if (infoExt.m_preExtAction == eRoleSkillExtAction.disapear_up && m_roleAction != null)
        {
            // The disappear-up action lifts the caster 10 units straight up over 0.2 seconds.
            Vector3 beginPt = myPosition, endPt = beginPt + new Vector3(0, 10, 0);
            m_roleAction.Translate(beginPt, endPt, 0.2f, null, null);
        }
        if (infoExt.m_preExtAction == eRoleSkillExtAction.turnBack)
        {
            TurnToAttack(dir * -1f);
        }
        else
        {
            TurnToAttack(dir);
        }

        // PRE STATE
        if (infoExt.m_preAnimatorState != eAnimatorState.none && infoExt.m_preAnimatorState != eAnimatorState.@global)
        {
            // The none and global values are not real animation states, so no pre-state switch is
            // requested for them.
            ChangeStateAsync(infoExt.m_preAnimatorState);
        }
        if (infoExt.m_preEffectId != 0)
        {
            long iId = 0;
            if (infoExt.m_bPreEffectFollow)
            {
                iId = CGameWorld.GetEffectManager().AddEffectFollow(
                    infoExt.m_preEffectId, GetNode(infoExt.m_preEffectNode), this, infoExt.m_preTime, true, false, aniSpeed);
            }
            else
            {
                iId = CGameWorld.GetEffectManager().AddEffectPosition(
                    infoExt.m_preEffectId, GetPosition(), 0f, GetRotation(), aniSpeed);
            }
            // The pre-effect is scaled to the caster's original model scale, whether it follows
            // the caster or stays at its position.
            CGameWorld.GetEffectManager().SetEffectScale(iId, GetOrigiModelScale());
        }

        // 显示技能范围
        float duration = infoExt.m_preTime + infoExt.m_extTime;
        ShowSkillAttackAreaEffect(skill, myPosition, enemyPosition, dir, duration);

        yield return new WaitForSeconds(infoExt.m_preTime);

        // 全程都要检查，防止对象销毁后又切换状态导致崩溃
        if (!IsAlive())
        {
            yield break;
        }

        // The enemy position was captured before the wait, so the caster lands where the target
        // stood then, not where it stands now.
        if (infoExt.m_bExtUseTargetPosition)
        {
            SetPosition(enemyPosition);
        }

        // EXT 动作
        if (infoExt.m_extAction == eRoleSkillExtAction.fall && m_roleAction != null)
        {
            // The fall drops the caster from 10 units above the target position over extTime, and
            // the coroutine waits that long. Other ext actions skip this wait entirely.
            Vector3 endPt = enemyPosition, beginPt = endPt + new Vector3(0, 10, 0);
            m_roleAction.Translate(beginPt, endPt, infoExt.m_extTime, null, null);
            yield return new WaitForSeconds(infoExt.m_extTime);
        }

        if (!IsAlive())
        {
            yield break;
        }

        // 使用技能
        UseExtSkill(skill, enemyPosition, dir, target);

        // 恢复等待
        float skillCostTime = GetSkillCostTime(skill.GetActionState());
        // The wait lasts as long as the skill's action state plays, as reported by GetTimeSpan,
        // before the role returns to the await state.
        yield return new WaitForSeconds(skillCostTime);
        if (!IsAlive())
        {
            yield break;
        }
        ChangeStateAsync(eAnimatorState.await);

        // 重新获得目标
        yield return new WaitForSeconds(0.2f);
        // After a further 0.2 s pause the fight AI is cleared so it reacquires a target.
        ClearFightAI(0.2f);
    }

    /// <summary>
    /// Unlike the public UseExtSkill, this also drops the handler and puts the AI back to idle.
    /// </summary>
    void StopUseExtSkill()
    {
        if (m_useExtSkillHandler != null)
        {
            m_useExtSkillHandler.Stop();
            m_useExtSkillHandler = null;
        }
        SetAIPhase(eRoleFightAIPhase.idle);
    }

    /// <summary>
    /// 尝试使用技能, 但不做技能效果，只检查
    /// </summary>
    public int TryUseExtSkill(CBaseSkill temp)
    {
        int ret = -1;
        if (temp == null || temp.m_pInfoExt == null || m_pStateMachine == null)
        {
            return -1;
        }

        CSkillInfoExt infoExt = temp.m_pInfoExt;

        // 动作状态是否符合要求
        if (infoExt.m_preAnimatorState != eAnimatorState.none)
        {
            // Only a -1 result rejects the pre-state here. The normal cast path instead requires a
            // result of exactly 1.
            if (TryChangeState(infoExt.m_preAnimatorState, true) == -1)
            {
                return 2;
            }
            // 源状态可以切换到目标状态
            if (!TryTransition(infoExt.m_preAnimatorState, temp.GetActionState()))
            {
                // A missing transition logs the state pair and returns -1, the initial value of
                // ret.
                IcLog.LogWarning(string.Format("try use ext skill, trans {0}->{1} not found.",
                    infoExt.m_preAnimatorState.ToString(), temp.GetActionState().ToString()));
                return ret;
            }
        }
        else
        {
            // 源状态可以切换到目标状态
            if (!TryTransition(GetAnimatorState(), temp.GetActionState()))
            {
                IcLog.LogWarning(string.Format("try use ext skill, trans {0}->{1} not found.",
                    GetAnimatorState().ToString(), temp.GetActionState().ToString()));
                return ret;
            }
        }

        // 自身状态是否能够使用技能
        if (!TryUseSkill(temp.IsMagic()))
        {
            return 4;
        }

        ret = temp.TryUseSkill(true);
        if (ret != 0)
        {
            return ret;
        }

        return 0;
    }

    private void UseExtSkill(CBaseSkill temp, Vector3 position, Vector3 dir, IcRole targetRole)
    {
        // 激活内外cd, 转身
        temp.UseSkill();
        m_skillCoolDown = Time.time;

        // 生成临时技能数据
        CBaseSkill skill = temp.CreateCopy();
        if (skill == null)
        {
            IcLog.LogWarning(string.Format("skill {0} CreateCopy failed.", temp.m_iTypeId));
            return;
        }

        eAnimatorState skillState = temp.GetActionState();
        if (skill.m_eClassType == eClassType.CS_MAGIC)
        {
            IcAnimatorStateInfo stateInfo = GetAnimatorStateInfo(skillState);
            if (stateInfo != null)
            {
                if (stateInfo.hitCount > 1)
                {
                    skill.m_skillDamageFactor = 1f / stateInfo.hitCount;
                }
            }
        }

        IcStateParam param = new IcStateParam();
        param.mSkillEffectRotation = GetRotation();
        param.mSkillEffectPosition = GetPosition();

        // 传送给 action state 的参数
        skill.mCasterId = GetId();
        skill.CacheTarget(targetRole);
        skill.mPosition = position;

        // Both end-do modes end the caster at the position passed in, which the coroutine sets to
        // the target's earlier position.
        if (skill.GetEndDo() == 1)
        {
            skill.m_bDoEndDisplacement = true;
            skill.m_casterEndPosition = position;
        }
        else if (skill.GetEndDo() == 2)
        {
            skill.m_bDoEndDisplacement = true;
            skill.m_casterEndPosition = position;
            // For centre skills with end-do 2, the cached targets are gathered around the landing
            // position, not around the caster's current position.
            if (skill.GetEffectObject() == eEffectObject.EFFECT_CENTER)
            {
                float skillAngle = skill.GetAttackAngle(this.IsControlledByAI());
                List<IcRole> targets = CGameWorld.GetRoleManager().GetTargetsInRange(position
                    , skill.GetAttackRange(), skillAngle, GetForward()
                    , skill.GetValidAttr((int)ROLE_ATTR.ROLE_ATTR_STATE)
                    , skill.GetEffectType(), this);
                skill.CacheTargets(targets);
            }
            else
            {
                skill.CacheTargets(skill.CalcTargets());
            }
        }

        param.mSkill = skill;
        if (skillState == eAnimatorState.skl6)
        {
            param.duration = skill.GetAttr((int)SkillAttr.SKILL_LASTTIME) / 1000f;
        }
        ChangeState(skillState, param);
        DamageOnUseSkill();
    }

    #endregion

    #region MultiRoleUseSkillImmediate

    /// <summary>
    /// 使用技能, 仅仅展示
    /// </summary>
    public void UseSkillImmediate(CBaseSkill skill, IcRole target, float delayTime = 0f)
    {
        UseSkillImmediateClient(skill, target, delayTime);
    }
    public void UseSkillImmediate(CBaseSkill skill, List<IcRole> targets, float delayTime = 0f)
    {
        UseSkillImmediateClient(skill, targets, delayTime);
    }

    /// <summary>
    /// Each target is handled separately. With a positive delay, the game handler receives the
    /// caster id, the target id and the same skill object for every target.
    /// </summary>
    public void UseSkillImmediateClient(CBaseSkill skill, List<IcRole> targets, float delayTime)
    {
        // A null skill, a null list or an empty list does nothing.
        if (skill == null || targets == null || targets.Count < 1)
        {
            return;
        }
        foreach (IcRole target in targets)
        {
            if (delayTime > 0)
            {
                CGameWorld.GetGameHandler().AddDelaySkill(delayTime, this.GetId(), target.GetId(), skill);
            }
            else
            {
                UseSkillImmediateClient(skill, target);
            }
        }
    }

    public void UseSkillImmediateClient(CBaseSkill skill, IcRole target, float delayTime)
    {
        if (skill == null || target == null)
        {
            return;
        }
        // With a delay of zero or less the skill is applied at once. Otherwise only the ids are
        // queued, so the roles are looked up when the delay ends.
        if (delayTime > 0)
        {
            CGameWorld.GetGameHandler().AddDelaySkill(delayTime, this.GetId(), target.GetId(), skill);
        }
        else
        {
            UseSkillImmediateClient(skill, target);
        }
    }

    public void UseSkillImmediateClient(CBaseSkill skill, IcRole target)
    {
        if (skill == null || target == null)
        {
            return;
        }
        int ret = 0; // 0成功,等于1 技能miss
        // Magic skills may add a blood effect on the target's blood node, and the result of
        // UseSkillTaget decides whether the skill's use is recorded.
        if (skill.m_eClassType == eClassType.CS_MAGIC)
        {
            // 物理魔法流血效果
            int blood = skill.GetAttr((int)SkillAttr.SKILL_HITANI);
            if (blood > 0)
            {
                CGameWorld.GetEffectManager().AddEffectFollow(blood, target.GetNode(eActorNode.blood), target, 0, true, true);
            }

            // 物理魔法技能效果
            ret = skill.UseSkillTaget(this, target, false);
        }
        else if (skill.m_eClassType == eClassType.CS_EFFECT || skill.m_eClassType == eClassType.CS_IMPACT)
        {
            // Effect and impact skills put a copy on the target as a buff carrying this role's id.
            // The buff path never changes ret.
            CBaseSkill buf = skill.CreateCopy();
            buf.mCasterId = GetId();
            target.AddBuf(buf);

            int impact = skill.GetAttr((int)SkillAttr.SKILL_HITANI);
            if (impact > 0)
            {
                // Rescue-friends buffs show their hit effect at the blood node, and all other
                // buffs show it at the head node.
                if (skill.GetSkillInfo().m_iRoleAttr1 == (int)eBufRoleAttr.BUFR_RESCUE_FRIENDS)
                {
                    CGameWorld.GetEffectManager().AddEffectFollow(impact, target.GetNode(eActorNode.blood), target, 0, false, true);
                }
                else
                {
                    CGameWorld.GetEffectManager().AddEffectFollow(impact, target.GetNode(eActorNode.head), target, 0, false, true);
                }
            }
        }

        // Skills of any other class type also reach this point with ret 0, so their use is
        // recorded without any effect being applied.
        if (ret == 0)
        {
            skill.UseSkill();
        }
    }
    #endregion

    #region MultiRoleShowUseSkill

    /// <summary>
    /// 显示某人使用技能
    /// </summary>
    public bool ShowUseSkill(CBaseSkill skill)
    {
        if (skill != null)
        {
            eAnimatorState skillState = skill.GetActionState();
            // The display plays only when the state machine reports 1 for the non-forced check.
            // Otherwise nothing happens, not even the cooldown call, and false is returned.
            if (TryChangeState(skillState, false) == 1)
            {
                skill.UseSkill();

                Vector3 turnDir;
                // A turn happens only when the skill carries fight data that yields a direction
                // for this role.
                if (skill.mFightData != null && skill.mFightData.GetTurnDir(this, out turnDir))
                {
                    TurnToAttack(turnDir);
                }

                IcStateParam param = new IcStateParam();
                param.mSkillEffectRotation = GetRotation();
                param.mSkillEffectPosition = GetPosition();
                param.mSkill = skill;

                // Centre-targeted effect skills hold their state for the skill's last time, in
                // milliseconds turned into seconds.
                if (skill.m_eClassType == eClassType.CS_EFFECT && skill.GetEffectObject() == eEffectObject.EFFECT_CENTER)
                {
                    param.duration = skill.GetAttr((int)SkillAttr.SKILL_LASTTIME) / 1000f;
                }
                ChangeState(skillState, param);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 服务器发送的战斗数据
    /// </summary>
    public void ServerUseSkill(CBaseSkill skill, IcFightData fightData)
    {
        // The skill is not played here. It gets the server's fight data and end displacement and
        // is queued on the fight component, and it is dropped when the role has none.
        if (skill == null || fightData == null)
        {
            return;
        }
        skill.mFightData = fightData;
        skill.m_bDoEndDisplacement = fightData.m_bDoEndDisplacement;
        skill.m_casterEndPosition = fightData.m_casterEndPosition;
        AddFightData(skill);
    }
    #endregion

    /// <summary>
    /// 技能施放特效
    /// </summary>
    public void ShowSkillEffect(CBaseSkill skill, Vector3 position, Quaternion rotation)
    {
        if (skill == null)
        {
            return;
        }

        // No cast effect is shown when the effect attribute is zero or negative, but the sound
        // step below still runs.
        int effectId = skill.GetAttr((int)ROLE_ATTR.ROLE_ATTR_EFFECT_SKILL);
        if (effectId > 0)
        {
            float aniSpeed = GetAttackSpeed();
            bool bFollow = false;
            if (skill.GetAttr((int)ROLE_ATTR.ROLE_ATTR_EFFECT_SKILL_FOLLOW) != 0)
            {
                bFollow = true;
            }

            long iEffectID = 0;
            if (bFollow)
            {
                IcEffectParam param = CGameWorld.GetEffectManager().GetEffectParam(effectId);
                // A follow effect is attached to the node named in its effect parameters, or to
                // the role's root object when the effect manager has no parameters for it.
                GameObject parent = param != null ? GetNode(param.m_node) : GetGameObject();
                // For skl6 the follow effect lasts the skill's last time, and its id is kept on
                // the skill as m_followOwnerEffectId.
                if (skill.GetActionState() == eAnimatorState.skl6)
                {
                    float duration = skill.GetAttr((int)SkillAttr.SKILL_LASTTIME) / 1000f;
                    skill.m_followOwnerEffectId = CGameWorld.GetEffectManager().AddEffectFollow(
                        effectId, parent, this, duration, true, false, aniSpeed);
                }
                else
                {
                    iEffectID = CGameWorld.GetEffectManager().AddEffectFollow(
                        effectId, parent, this, 0, true, false, aniSpeed);
                }
            }
            else
            {
                iEffectID = CGameWorld.GetEffectManager().AddEffectPosition(
                    effectId, position, 0f, rotation, aniSpeed);
            }

            CGameWorld.GetEffectManager().SetEffectScale(iEffectID, m_origiModelScale);
        }

        // 技能施放声音
        if (skill.GetSkillInfo().m_szUseSkillSound != "0")
        {
            skill.attackAudio = PlayMultiAudio(skill.GetSkillInfo().m_szUseSkillSound, IcAudioSystem.Instance.m_UIRoot);
        }
    }

    /// <summary>
    /// 添加特效
    /// </summary>
    public void AddEffect(stRoleEffectData data)
    {
        if (data == null)
        {
            return;
        }
        // Only the death-effect id from the data record is used, with its node and follow flag.
        AddEffect(data.deathEffectId, data.actorNode, data.bFollow);
    }

    public void AddEffect(int effectId, eActorNode node, bool bFollow, float aniSpeed = 1f)
    {
        // Effect id 0 means no effect and returns before touching the effect manager.
        if (effectId == 0)
        {
            return;
        }
        long iEffectID = 0;
        if (bFollow)
        {
            iEffectID = CGameWorld.GetEffectManager().AddEffectFollow(
                effectId, GetNode(node), this, 0, true, false, aniSpeed);
        }
        else
        {
            iEffectID = CGameWorld.GetEffectManager().AddEffectPosition(
                effectId, GetPosition(), 0f, GetRotation(), aniSpeed);
        }
        CGameWorld.GetEffectManager().SetEffectScale(iEffectID, m_origiModelScale);
    }

    public void ShowSkillAttackAreaEffect(CBaseSkill skill, Vector3 myPosition, Vector3 enemyPosition, Vector3 dir, float duration)
    {
        if (skill == null || skill.m_pAttrInfo == null)
        {
            return;
        }
        // A role has at most one area indicator. Any previous one is removed first, even when the
        // new skill turns out to have no effect object.
        RemoveSkillAttackAreaEffect();
        if (skill.GetEffectObject() == eEffectObject.EFFECT_NONE)
        {
            return;
        }

        float attackAngle = skill.GetAttr((int)eSkillFunctionType.DamageAngle);
        float attackRange = skill.GetAttackRange(); ;
        bool bRect = false;
        bool bEffectTargetTarget = false;

        // 0: 范围  1: damage  2: path    3: ext
        int type = 0;
        if (skill.IsExtSkill())
        {
            type = 3;
        }

        if (skill.GetEffectObject() == eEffectObject.EFFECT_LINE)
        {
            bRect = true;
        }
        if (skill.IsPathSkill())
        {
            if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_MISSILE || skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_NORMAL)
            {
                bRect = true;
            }
        }
        // Skills with end-do 1 or 2 are drawn as a rectangle along the movement path.
        if (skill.GetEndDo() == 2 || skill.GetEndDo() == 1)
        {
            bRect = true;
        }
        if (skill.GetEffectObject() == eEffectObject.EFFECT_CENTER)
        {
            attackRange = skill.GetDamageRange();
        }
        if (skill.GetEffectObject() == eEffectObject.EFFECT_SCENE && skill.IsOtherEven((int)eSkillOtherEven.kSKILL_OE_SCENE_TARGET_CENTER))
        {
            bEffectTargetTarget = true;
            attackRange = skill.GetDamageRange();
        }
        // This rule comes last so it overrides the earlier rectangle choice. Centre-targeted ext
        // skills with end-do 2 are drawn as a circle or fan of damage-range size at the enemy
        // position.
        if (skill.GetEffectObject() == eEffectObject.EFFECT_CENTER && skill.IsExtSkill() && skill.GetEndDo() == 2)
        {
            bRect = false;
            bEffectTargetTarget = true;
            attackRange = skill.GetDamageRange();
        }

        Vector3 effectPosition = bEffectTargetTarget ? enemyPosition : myPosition;
        // The indicator is raised 0.2 units above the chosen position.
        effectPosition.y += 0.2f;
        Vector3 effectScale = Vector3.one;
        if (bRect)
        {
            m_iSkillAttackAreaEffect = CGameWorld.GetEffectManager().AddEffectPosition(
                (int)eSkillAttackAreaEffect.DREW_RECT + type, effectPosition, duration, Quaternion.LookRotation(dir));
            // Rectangle length is the attack range and its width is 1.5 times the role's radius.
            // For example, range 6 and radius 0.5 give a scale of 0.75 by 6.
            effectScale.z = attackRange;
            effectScale.x = GetBRadius() * 1.5f;
            CGameWorld.GetEffectManager().SetEffectScale(m_iSkillAttackAreaEffect, effectScale);
        }
        else if (attackAngle < 360f)
        {
            m_iSkillAttackAreaEffect = CGameWorld.GetEffectManager().AddEffectFan(
                (int)eSkillAttackAreaEffect.DREW_FAN + type, effectPosition, duration, Quaternion.LookRotation(dir), attackRange, attackAngle);
        }
        else
        {
            m_iSkillAttackAreaEffect = CGameWorld.GetEffectManager().AddEffectPosition(
                (int)eSkillAttackAreaEffect.DREW_CIRCLE + type, effectPosition, duration, Quaternion.identity);
            effectScale.z = attackRange * 2f;
            effectScale.x = attackRange * 2f;
            CGameWorld.GetEffectManager().SetEffectScale(m_iSkillAttackAreaEffect, effectScale);
        }
    }

    public void RemoveSkillAttackAreaEffect()
    {
        // An id of 0 means no indicator is live, so removing twice is harmless.
        if (m_iSkillAttackAreaEffect != 0)
        {
            CGameWorld.GetEffectManager().RemoveEffect(m_iSkillAttackAreaEffect);
            m_iSkillAttackAreaEffect = 0;
        }
    }

    /// <summary>
    /// 攻击动作播放时间
    /// </summary>
    public float GetSkillCostTime(eAnimatorState eState)
    {
        return GetTimeSpan(eState);
    }

    /// <summary>
    /// 加入一次战斗数据
    /// </summary>
    public void AddFightData(CBaseSkill skill)
    {
        if (m_fight != null)
        {
            m_fight.AddFightData(skill);
        }
    }

    protected void InitAnimator()
    {
        if (m_gameObject == null)
        {
            return;
        }
        // Only roles whose model has an Animator in its children get an IcRoleAnimator. That
        // component is added to the role's root object, not to the Animator's object.
        Animator animator = m_gameObject.GetComponentInChildren<Animator>();
        if (animator == null)
        {
            return;
        }
        m_animator = m_gameObject.AddComponent<IcRoleAnimator>();
        if (m_animator == null)
        {
            IcLog.LogWarning(string.Format("IcAnimator not found, role={0}", GetLogName()));
            return;
        }
        m_animator.SetOwner(this);
        // A failed InitAnimator leaves the component attached and assigned to m_animator, and only
        // an error is logged.
        if (!m_animator.InitAnimator())
        {
            IcLog.LogError(string.Format("InitAnimator failed, role={0}", GetLogName()));
            return;
        }
    }

    public List<IcAnimatorTimerEvent> GetAnimatorTimerEventList(eAnimatorState eState)
    {
        // Null is returned when the role has no show data or model.
        if (GetRoleShowData() != null && GetRoleShowData().model != null)
        {
            return GetRoleShowData().model.GetAnimatorTimerEventList(eState);
        }
        return null;
    }

    protected IcAudioSource VarifyAudio(eRoleAudio type)
    {
        // An existing channel is reused. Otherwise the array is created lazily with one slot per
        // eRoleAudio value.
        IcAudioSource audioSource = GetAudioSource(type);
        if (audioSource != null)
        {
            return audioSource;
        }
        if (m_audioSource == null)
        {
            m_audioSource = new IcAudioSource[(int)eRoleAudio.MaxAudio];
        }
        int index = (int)type;
        if (m_gameObject != null)
        {
            AudioSource icAudioSource;
            // New channels go on the shared audio root when one exists, and on the role's own
            // object otherwise. When m_gameObject is null nothing is built and the slot's current
            // value is returned.
            if (IcAudioSystem.Instance.m_UIRoot != null)
            {
                GameObject go = IcAudioSystem.Instance.m_UIRoot.gameObject;
                m_audioSource[index] = go.AddComponent<IcAudioSource>();
                icAudioSource = go.AddComponent<AudioSource>();
            }
            else
            {
                m_audioSource[index] = m_gameObject.AddComponent<IcAudioSource>();
                icAudioSource = m_gameObject.AddComponent<AudioSource>();
            }
            m_audioSource[index].audio = icAudioSource;
            IcAudioSystem.Instance.AddAudio(m_audioSource[index], eAudioType.SoundEffect);

            // Each new channel is registered as a sound effect, does not play on awake, and uses
            // 3D distances of 5 to 50.
            icAudioSource.playOnAwake = false;
            icAudioSource.minDistance = 5;
            icAudioSource.maxDistance = 50;
        }
        return m_audioSource[index];
    }

    protected void DestoryAudio()
    {
        if (m_audioSource != null)
        {
            // The loop walks every slot up to MaxAudio and skips empty ones.
            for (int i = 0; i < (int)eRoleAudio.MaxAudio; i++)
            {
                IcAudioSource ia = m_audioSource[i];
                if (ia != null)
                {
                    // The channel goes with its AudioSource, which may stand on the shared audio
                    // root; the array is cleared after destroying, so a later VarifyAudio call
                    // rebuilds it.
                    CUtil.Destroy(ia.audio);
                    CUtil.Destroy(ia);
                }
            }
            m_audioSource = null;
        }
    }

    protected void InitStateMachine()
    {
        // States come from the role's model. Without a model the state machine stays null, and
        // every cast then fails early with -1.
        List<eAnimatorState> states = null;
        if (GetRoleShowData() != null && GetRoleShowData().model != null)
        {
            states = GetRoleShowData().model.GetStates();
        }
        if (states == null)
        {
            IcLog.LogWarning(string.Format("InitStateMachine failed"));
            return;
        }
        m_pStateMachine = new IcRoleStateMachine(this);
        //建立状态机实例
        foreach (eAnimatorState state in states)
        {
            IcRoleState newState = CreateState(state);
            if (newState == null)
            {
                // A listed state with no matching class is logged and skipped, so the machine
                // holds only the states CreateState can build.
                IcLog.LogWarning(string.Format("CreateState failed. state={0}, role={1}", state, GetLogName()));
                continue;
            }
            m_pStateMachine.AddState(state, newState);
        }
        //添加全局状态机
        m_pStateMachine.SetGlobalState(new IcRoleStateGlobal(this));
        ResetStateMachine();
    }
    /// <summary>
    /// The default of false avoids calling Exit when no state has been entered yet, as in
    /// InitStateMachine. Both the current and the previous state are forced to await.
    /// </summary>
    private void ResetStateMachine(bool bExecuteExit = false)
    {
        if (m_pStateMachine != null)
        {
            if (bExecuteExit && m_pStateMachine.CurrentState() != null)
            {
                m_pStateMachine.CurrentState().Exit(); // 退出现在状态
            }
            m_pStateMachine.SetCurrentState(eAnimatorState.await);
            m_pStateMachine.SetPreviousState(eAnimatorState.await);
            if (m_pStateMachine.CurrentState() != null)
            {
                m_pStateMachine.CurrentState().Enter(); // 进入初始状态
            }
        }
    }

    /// <summary>
    /// Each listed animation state maps to exactly one state class built with this role. Any other
    /// value returns null.
    /// </summary>
    private IcRoleState CreateState(eAnimatorState state)
    {
        IcRoleState newState = null;
        if (state == eAnimatorState.wait)
        {
            newState = new IcRoleStateWait(this);
        }
        else if (state == eAnimatorState.await)
        {
            newState = new IcRoleStateAwait(this);
        }
        else if (state == eAnimatorState.arun)
        {
            newState = new IcRoleStateArun(this);
        }
        else if (state == eAnimatorState.atk0)
        {
            newState = new IcRoleStateAtk0(this);
        }
        else if (state == eAnimatorState.atk1)
        {
            newState = new IcRoleStateAtk1(this);
        }
        else if (state == eAnimatorState.atk2)
        {
            newState = new IcRoleStateAtk2(this);
        }
        else if (state == eAnimatorState.atk3)
        {
            newState = new IcRoleStateAtk3(this);
        }
        else if (state == eAnimatorState.skl0)
        {
            newState = new IcRoleStateSkl0(this);
        }
        else if (state == eAnimatorState.skl1)
        {
            newState = new IcRoleStateSkl1(this);
        }
        else if (state == eAnimatorState.skl2)
        {
            newState = new IcRoleStateSkl2(this);
        }
        else if (state == eAnimatorState.skl3)
        {
            newState = new IcRoleStateSkl3(this);
        }
        else if (state == eAnimatorState.skl4)
        {
            newState = new IcRoleStateSkl4(this);
        }
        else if (state == eAnimatorState.skl5)
        {
            newState = new IcRoleStateSkl5(this);
        }
        else if (state == eAnimatorState.skl6)
        {
            newState = new IcRoleStateSkl6(this);
        }
        else if (state == eAnimatorState.die)
        {
            newState = new IcRoleStateDie(this);
        }
        else if (state == eAnimatorState.beaten)
        {
            newState = new IcRoleStateBeaten(this);
        }
        else if (state == eAnimatorState.parry)
        {
            newState = new IcRoleStateParry(this);
        }
        else if (state == eAnimatorState.fall_s)
        {
            newState = new IcRoleStateFall_S(this);
        }
        else if (state == eAnimatorState.fall)
        {
            newState = new IcRoleStateFall(this);
        }
        else if (state == eAnimatorState.fall_e)
        {
            newState = new IcRoleStateFall_E(this);
        }
        else if (state == eAnimatorState.up)
        {
            newState = new IcRoleStateUp(this);
        }
        else if (state == eAnimatorState.roll)
        {
            newState = new IcRoleStateRoll(this);
        }
        else if (state == eAnimatorState.appear)
        {
            newState = new IcRoleStateAppear(this);
        }
        else if (state == eAnimatorState.climb)
        {
            newState = new IcRoleStateClimb(this);
        }
        else if (state == eAnimatorState.climbEnd)
        {
            newState = new IcRoleStateClimbEnd(this);
        }
        return newState;
    }

    public bool ChangeState(eAnimatorState eState)
    {
        // The param-less form passes a null state parameter, for states that need no skill or
        // timing data.
        return ChangeState(eState, null);
    }
}
