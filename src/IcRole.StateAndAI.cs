/*
 * Covers a game role's state handling, animation timing, combat AI helpers, appearance and
 * equipment changes, one network packet reader, and stage star records. State requests go through
 * m_pStateMachine, which checks for a transition before it switches. Death, disappearance and
 * timed expiry all end in Delete, which only raises the m_bDelete flag. Chasing, idling and
 * targeting are handed on to m_fight, m_pTargSys and m_pSensoryMem, and each is skipped when its
 * helper is null. Changing or restoring an appearance saves the current pose into m_initPosition
 * and m_initRotation, then destroys and recreates the role.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public partial class IcRole : CBaseCreature
{
    #region IcRole Override
    public bool ChangeState(eAnimatorState eState, IcStateParam param)
	{
		// Asking for the state the role is already in counts as success and does not re-enter the
		// state or apply param.
		if (IsInState(eState))
		{
			return true;
		}

		if (m_pStateMachine != null)
		{
			// Only a result of 1 may switch state: a transition exists and the machine agrees with
			// the role's current animator state. A result of 0 (the two disagree) is refused just
			// like -1.
			if (TryChangeState(eState, true) != 1)
			{
				return false;
			}

			return m_pStateMachine.ChangeState(eState, param);
		}

		return false;
	}

	/// <summary>
	/// Returns -1 when there is no state machine or no transition to eState, and 0 when a
	/// transition exists but the machine is not in the state that GetAnimatorState reports.
	/// Otherwise it returns 1. Logging is optional so that probing callers such as Dead stay quiet.
	/// </summary>
	public int TryChangeState(eAnimatorState eState, bool bLog = false)
	{
		if (m_pStateMachine == null)
		{
			return -1;
		}

		bool transitionFound = m_pStateMachine.TryChangeState(eState);
		if (!transitionFound)
		{
			if (bLog)
			{
				string sCurrentState = (m_pStateMachine.CurrentState() == null ? string.Empty : m_pStateMachine.CurrentState().GetState().ToString());
				IcLog.LogWarning(string.Format("{0} ChangeState failed. transition not found : {1}.{2}.", this.GetLogName(), sCurrentState, eState));
			}

			return -1;
		}

		if (!m_pStateMachine.IsInState(GetAnimatorState()))
		{
			return 0;
		}

		return 1;
	}

	public void ChangeStateForce(eAnimatorState eState, IcStateParam param)
	{
		if (m_pStateMachine != null)
		{
			// The third argument forces the switch and bypasses the TryChangeState check that
			// ChangeState makes.
			m_pStateMachine.ChangeState(eState, param, true);
		}
	}

	/// <summary>
	/// Checks only the transition table of fromState's info, whatever state the role is in now. It
	/// returns false when fromState has no info.
	/// </summary>
	public bool TryTransition(eAnimatorState fromState, eAnimatorState toState)
	{
		IcAnimatorStateInfo oFromStateInfo = GetAnimatorStateInfo(fromState);
		if (oFromStateInfo != null && oFromStateInfo.TryTransitionTo(toState))
		{
			return true;
		}

		return false;
	}

	public IcStateParam GetCurrentStateParam()
	{
		if (m_pStateMachine != null && m_pStateMachine.CurrentState() != null)
		{
			return m_pStateMachine.CurrentState().GetOrCreateParam();
		}

		return null;
	}

	public bool IsInState(eAnimatorState eState)
	{
		if (m_pStateMachine == null)
		{
			return false;
		}

		return m_pStateMachine.IsInState(eState);
	}

	public eAnimatorState GetState()
	{
		if (m_pStateMachine != null && m_pStateMachine.CurrentState() != null)
		{
			return m_pStateMachine.CurrentState().GetState();
		}

		// await is the fallback when there is no machine or no current state, so callers cannot
		// tell "idle" from "no state machine" by this value.
		return eAnimatorState.await;
	}

	public eAnimatorState GetPrevState()
	{
		if (m_pStateMachine != null && m_pStateMachine.PreviousState() != null)
		{
			return m_pStateMachine.PreviousState().GetState();
		}

		return eAnimatorState.await;
	}

	public bool HasState(eAnimatorState eState)
	{
		if (m_pStateMachine != null)
		{
			return m_pStateMachine.HasState(eState);
		}

		return false;
	}

	/// <summary>
	/// Stops any earlier pending request, so only the newest target state keeps retrying.
	/// </summary>
	public void ChangeStateAsync(eAnimatorState eState, IcStateParam param = null)
	{
		if (m_changeStateHandler != null)
		{
			m_changeStateHandler.Stop();
		}
		m_changeStateHandler = new IcCoroutine(LoopChangeState(eState, param));
	}

	/// <summary>
	/// Calls ChangeState once per frame until it succeeds; it never gives up by itself.
	/// </summary>
	IEnumerator LoopChangeState(eAnimatorState eState, IcStateParam param)
	{
		while (ChangeState(eState, param) == false)
		{
			yield return null;
		}
	}

	public bool IsChasing()
	{
		if (m_fight != null && m_fight.IsChasing())
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// The m_bAlreadyDead guard makes repeated calls do nothing, so HP reset and cleanup run once
	/// per role.
	/// </summary>
	public void Dead(bool bAni)
	{
		if (m_bAlreadyDead)
		{
			return;
		}
		m_bAlreadyDead = true;

		this.SetAttr((int)IPD.HP, 0);
		this.SetTmpAttr((int)IPD.HP, 0);

		bool bDeleteNow = !bAni;

		// 显示濒死状态，有其他可以代替死亡表现的，不播死亡动画。
		if (bAni)
		{
			// Even with an animation asked for, the role is removed at once if it has no die state
			// or cannot reach it from its current state.
			if (HasState(eAnimatorState.die) == false || TryChangeState(eAnimatorState.die) == -1)
			{
				bDeleteNow = true;
			}
		}

		bool bShowDeathEffect = ShouldShowDeathEffect();

		// This is the flag that ChangeAppearance sets. The transformed skin is restored first, and
		// the die state is requested from the reload callback instead of deleting now.
		bool bAppearanceChanged = IsStateAttr(4L);
		if (bAppearanceChanged)
		{
			// 某些角色在播死亡动画前会恢复外观，比如卡牌变身
			IcRole.OnLoaded function = (IcRole role) =>
			{
				role.ChangeStateAsync(eAnimatorState.die, null);
			};
			this.RestoreAppearance(function);
		}
		else if (bDeleteNow || bShowDeathEffect)
		{
			if (bShowDeathEffect)
			{
				ShowDeathEffect();
			}
			// Effect, pre-death hook, death hook and deletion run in this order and in the same
			// call, so no die animation plays on this path.
			OnPreDead();
			OnDead();
			Delete();
		}
		else
		{
			ChangeStateAsync(eAnimatorState.die, null);
		}

		// This cleanup runs after every one of the three branches above, including the delayed
		// animation ones.
		ClearChaseTarget();
		ClearChasers();
		ClearStateAttr();

		// 死亡时清除掉带外部添加的skillpack状态
		StopUseExtSkill();
	}

	/// <summary>
	/// Player-type roles and the two listed role types never get a death effect, whatever flags
	/// they carry.
	/// </summary>
	bool ShouldShowDeathEffect()
	{
		if (this.IsPlayerType() || this.GetPlayerType() == ERoleType.MAGIC_FIGHT || this.GetPlayerType() == ERoleType.MONSTER_EVOLVE)
		{
			return false;
		}

		// 死亡会显示的状态，需同时修改RoleStateMachine.AcceptMessage
		if (IsStateAttr(16846944L))
		{
			return true;
		}

		return false;
	}

	void ShowDeathEffect()
	{
		int effId = 0;

		// The checks run in a fixed order and the first flag that matches picks the effect. If
		// none matches, effId stays 0 and nothing is spawned.
		if (IsStateAttr(32L))
		{
			effId = 25;
		}
		else if (IsStateAttr(16777216L))
		{
			effId = 24;
		}
		else if (IsStateAttr(65536L))
		{
			effId = 23;
		}
		else if (IsStateAttr(4096L))
		{
			effId = 22;
		}
		else if (IsStateAttr(64L))
		{
			effId = 21;
		}

		if (effId > 0)
		{
			CGameWorld.GetEffectManager().AddEffectPosition(effId, GetNodePosition(eActorNode.blood));
		}
	}

	public void CheckLiveTime()
	{
		// Live-time expiry is handled on the client only when offline or on a client-run dungeon
		// map.
		if (!CGameWorld.IsGameOnline() || ((CGameWorld.GetMap() != null) && CGameWorld.GetMap().IsClientDungeonMap()))
		{
			// m_iLiveTime is compared with Time.time, so it holds an absolute expiry time in
			// seconds, and 0 means no limit. It is cleared before Dead so the expiry cannot fire
			// twice.
			if (m_iLiveTime > 0 && (GetPlayerType() != ERoleType.EROLE_PLAYER) && Time.time >= m_iLiveTime)
			{
				m_iLiveTime = 0;
				this.Dead(false);
			}
		}
	}

	public void Delete()
	{//这个方法调用前必须判断 IsDelete判断是否已经调用过了
        m_bDelete = true;
	}

	public void Disappear()
	{
		// Die type 1 fades the role out over one second before deleting it; every other type
		// deletes it at once.
		if (GetDieType() == 1)
		{
			CGameWorld.GetCoroutineManager().StartCoroutine(DyCoroutine(1.0f));
		}
		else
		{
			Delete();
		}
	}

	IEnumerator DyCoroutine(float fadeTime)
	{
		// Without m_roleEffect there is nothing to fade, and the role is deleted at once.
		if (m_roleEffect != null)
		{
			m_roleEffect.Fade(1.0f, 0.0f, fadeTime);
			yield return new WaitForSeconds(fadeTime);
		}
		Delete();
	}

	public bool IsDelete()
	{
		return m_bDelete;
	}

	// 消失调用
	public void DisapearByDead()
	{
	}

	// Goal Arbitration Process 的提交间隔处理是否准备好
	protected bool IsGoalArbitrationReady()
	{
		if (m_pGoalArbitrationRegulator != null && m_pGoalArbitrationRegulator.IsReady())
		{
			return true;
		}

		return false;
	}

	// 获取动画播放速度。
	// 角色自身动作有 攻速、跑步速度 等调速机制， 这里算出角色播放动作应设置的速度。
	public float GetAnimationSpeed(eAnimatorState eState, IcAnimatorStateInfo info)
	{
		// Example: a run state with actual speed 6 and info.runSpeed 4 plays at 1.5. Attack and
		// skill states follow attack speed, and anything else uses the default speed.
		float speed = 1.0f;
		if (eState == eAnimatorState.arun)
		{
			speed = CalcRunAnimationSpeed(info);
		}
		else if (IcAnimatorState.IsAtkState(eState) || IcAnimatorState.IsSklState(eState))
		{
			speed = GetAttackSpeed();
		}
        else    // 出生动画等
        {
            speed = GetDefaultAnimationSpeed();
        }
		return speed;
	}

	private float CalcRunAnimationSpeed(IcAnimatorStateInfo info)
	{
		float speed = 1.0f;
		if (info != null)
		{
			float actualSpeed = this.GetActualSpeed();
			// The run animation is scaled so the steps match how fast the role is really moving;
			// info.runSpeed is the movement speed the clip was authored for.
			speed = actualSpeed / info.runSpeed;
		}

		return speed;
	}

	// 这里取得的时间， 要根据播放speed看动画播放速度， 与GetTimeSpan有区别.
	public float GetMoveTimeSpan(eAnimatorState eState)
	{
		return GetTimeSpan(eState, true);
	}

	/**
	 * 获取动画播放时长。
	 */
	public float GetTimeSpan(eAnimatorState eState)
	{
		return GetTimeSpan(eState, false);
	}

    /// <summary>
    /// 优化了技能展示帧数方法，使用静态技能数据表进行数据管理
    /// 此方法用于获取兼容性或者尝试获取技能动画时间
    /// </summary>
    private float GetTimeSpan(eAnimatorState eState, bool bMove)
	{
		float fTimeSpan = 1.0f;

		IcAnimatorStateInfo pOwner = GetAnimatorStateInfo(eState);
		if (pOwner != null)
		{
			float animationLength;
			// When the role is mounted, the ride may supply the clip length for this state, and
			// the state info is told whether to use it.
			bool bOnRide = GetAnimationLengthOnRide(eState, out animationLength);

			if (bMove)
			{
				fTimeSpan = pOwner.GetMoveTimeSpan(bOnRide, animationLength);
			}
			else
			{
				fTimeSpan = pOwner.GetTimeSpan(bOnRide, animationLength);
			}

			// The base span is divided by the animation speed, so a faster animation yields a
			// shorter span.
			fTimeSpan = AdjustTimeSpanByAniSpeed(fTimeSpan, eState, pOwner);
		}

		return fTimeSpan;
	}

    /// <summary>
    /// 优化了技能展示帧数方法，使用静态技能数据表进行数据管理
    /// 此接口用于兼容老数据接口
    /// </summary>
    public float GetHitDelayTime(eAnimatorState eState)
	{
		float fTimeSpan = 0.0f;
		// Non-attack, non-skill states have no hit moment and return 0 without any lookup.
		if (!IcAnimatorState.IsAtkState(eState) && !IcAnimatorState.IsSklState(eState))
		{
			return fTimeSpan;
		}

		IcAnimatorStateInfo pOwner = GetAnimatorStateInfo(eState);
		if (pOwner != null)
		{
			float animationLength;
			bool bOnRide = GetAnimationLengthOnRide(eState, out animationLength);
			fTimeSpan = pOwner.GetOnHitTime(bOnRide, animationLength);
			fTimeSpan = AdjustTimeSpanByAniSpeed(fTimeSpan, eState, pOwner);
		}

		return fTimeSpan;
	}

	// 根据动画速度调整动作播放时长
	private float AdjustTimeSpanByAniSpeed(float time, eAnimatorState eState, IcAnimatorStateInfo info)
	{
		// Example: a 2 s span at speed 1.5 becomes about 1.33 s. A speed of about zero leaves the
		// span unchanged so it never divides by zero.
		float aniTime = time;
		float aniSpeed = this.GetAnimationSpeed(eState, info);
		if (!Mathf.Approximately(aniSpeed, 0.0f))
		{
			aniTime /= aniSpeed;
		}

		return aniTime;
	}

    /// <summary>
    /// 优化了技能展示帧数方法，使用静态技能数据表进行数据管理
    /// 此接口用于兼容老数据接口
    /// </summary>
    public float GetTimeSpan(eAnimatorState eState, eAnimatorState eStateTo)
	{
		float fTimeSpan = 0f;
		IcAnimatorStateInfo pOwner = this.GetAnimatorStateInfo(eState);
		if (pOwner != null)
		{
			float animationLength;
			bool bOnRide = GetAnimationLengthOnRide(eState, out animationLength);
			fTimeSpan = pOwner.GetTransitionTimeSpan(eStateTo, bOnRide, animationLength);
			// Unlike the other span getters, a transition span is scaled by m_roleSpeedRate rather
			// than by the per-state animation speed. A zero span or zero rate is returned
			// unscaled.
			if (fTimeSpan != 0f && !Mathf.Approximately(m_roleSpeedRate, 0f))
			{
				fTimeSpan /= m_roleSpeedRate;
			}
		}

		return fTimeSpan;
	}

	public bool GetAnimationLengthOnRide(eAnimatorState eState, out float animationLength)
	{
		animationLength = 0f;

		IcRide ride = this.GetRide();
		if (ride == null)
		{
			return false;
		}

		// The return value says whether the role is mounted and the ride had a length for eState;
		// animationLength stays 0 when there is no ride.
		return ride.GetAnimationLength(eState, out animationLength);
	}

    // 获取当前状态的默认转移状态
    public eAnimatorState GetDefaultToState()
	{
		// If the current state has no info, the default next state falls back to await.
		eAnimatorState toState = eAnimatorState.await;
		IcAnimatorStateInfo oStateInfo = GetAnimatorStateInfo(this.GetState());
		if (oStateInfo != null) {
			toState = oStateInfo.eStateTo;
		}
		return toState;
	}
    #endregion

    #region IcRole	AI相关
    // 清除追击对象。
    public void ClearChaseTarget()
	{
		if (m_fight != null && m_fight.GetChaseTarget() != null )
		{
			// The target drops this role from its chaser list before the link is cleared, so the
			// two sides stay consistent.
			m_fight.GetChaseTarget().RemoveChaser(GetId());
			m_fight.SetChaseTarget(null);
		}
	}

	// 清除追随者。
	private void ClearChasers()
	{
		if (m_fight != null)
		{
			m_fight.ClearChasers();
		}
	}

	public void ResetAiPhase()
	{
		if (m_fight != null)
		{
			m_fight.ResetAiPhase();
		}
	}

	// 追击目标
	public void Chase(IcRole target, float radius)
	{
		// With no target or no fight AI, the current chase is left untouched.
		if (target == null || m_fight == null)
		{
			return;
		}

		// 清除上个目标的追击者信息
		ClearChaseTarget();

		// 选中了新的目标,重新计算
		target.AddChaser(this, radius);
		m_fight.SetChaseTarget(target);
	}

	public void AddChaser(IcRole chaser, float radius)
	{
		if (m_fight != null)
		{
			m_fight.AddChaser(chaser, radius);
		}
	}

	public void ResetIdleTimer(float iTime)
	{
		if (m_fight != null)
		{
			m_fight.ResetIdleTimer(iTime);
		}
	}

	public void RemoveChaser(long roleId)
	{
		if (m_fight != null)
		{
			m_fight.RemoveChaser(roleId);
		}
	}

	public void ClearFightAI(float time=1.0f)
	{
		if (m_fight != null)
		{
			m_fight.SetIdle(time);
		}
	}

	public void ClearFightData()
	{
		if (m_fight != null)
		{
			m_fight.ClearFightData();
		}
	}

	// 计算冲锋位置。距离 = 自己半径 + 目标半径。
	public Vector3 CalcRushToPosition(IcRole target)
	{
		Vector3 toPos = this.GetPosition();

		if (target != null)
		{
			Vector3 targetPos = target.GetPosition();
			// The direction points from the target toward this role, so the result is on the near
			// side of the target. Example: self at origin, target at (10,0,0), radii 1 and 0.5
			// give (8.5,0,0). If both are at the same spot, the direction is zero and the result
			// is the target's position.
			Vector3 forward = (this.GetPosition() - targetPos).normalized;
			float targetBRadius = target.GetBRadius() + this.GetBRadius();

			toPos = targetPos + forward * targetBRadius;
			toPos = CalcPositionReachable(toPos);
		}

		return toPos;
	}

	// 计算冲向目标位置。距离 = 目标半径。
	public Vector3 CalcChaseToPosition(IcRole target)
	{
		Vector3 toPos = this.GetPosition();
		if (target != null)
		{
			Vector3 targetPos = target.GetPosition();
			Vector3 forward = (this.GetPosition() - targetPos).normalized;
			float bRadius = target.GetBRadius() ;

			// Same construction as CalcRushToPosition but only the target's radius is used, so the
			// stop point is closer, right at the target's edge.
			toPos = targetPos + forward * bRadius;
			toPos = CalcPositionReachable(toPos);

		}
		return toPos;
	}

	// 根据距离和角色方向计算冲锋位置。
	public Vector3 CalcRushToPosition(float radius)
	{
		Vector3 forward = this.GetForward();
		Vector3 toPos = this.GetPosition() + forward * radius;
		toPos = CalcPositionReachable(toPos);
		return toPos;
	}

	// 根据距离和角色方向计算冲锋位置。
	public Vector3 CalcRushToPosition(float radius, Vector3 forward)
	{
		Vector3 frw = forward;
		// forward is normalized so radius is the real distance travelled whatever length the
		// caller passed.
		frw.Normalize();

		Vector3 toPos = this.GetPosition() + frw * radius;
		toPos = CalcPositionReachable(toPos);
		return toPos;
	}

	// 根据距离和角色方向计算冲锋位置。
	public Vector3 CalcTelePortToPosition(float radius)
	{
		Vector3 forward = this.GetForward();
		// For the player-controlled fight role, a non-zero joystick direction replaces the facing,
		// so teleports follow the stick.
		if (this == CGameWorld.FightRole())
		{
			// 主角哪怕不移动时也会有forward的
			if (m_joystickDir != Vector3.zero)
				forward = m_joystickDir;
		}
		Vector3 toPos = this.GetPosition() + forward * radius;
		toPos = CalcPositionReachable(toPos);
		return toPos;
	}

	// 召唤位置
	public Vector3 CalcSummonPosition(float radius = 2f)
	{
		Vector3 right = this.GetRight();
		Vector3 toPos = this.GetPosition() + right * radius;
		toPos = CalcPositionReachable(toPos);
		return toPos;
	}

	// 计算一个角色附近的具有一定的随机性的位置偏移
	public Vector3 CalcRandomPositionNearby(bool bUseInitPosition = false)
	{
		// insideUnitCircle times 2 gives up to 2 units in any direction, shifted by 1.5 on x and
		// z. Each axis therefore lands between -0.5 and 3.5 from the base point.
		Vector2 random = UnityEngine.Random.insideUnitCircle * 2.0f;
		Vector3 randomXZOffset = new Vector3(random.x + 1.5f, 0.0f, random.y + 1.5f);
		Vector3 toPos = GetPosition() + randomXZOffset;

		if (bUseInitPosition)
		{
			toPos = m_initPosition + randomXZOffset;
		}

		if (GetMap() != null)
		{
			Vector3 posOut;
			// An unreachable point is swapped for the position the map reports back in posOut.
			if (!GetMap().IsPositionReachable(toPos, out posOut))
			{
				toPos = posOut;
			}
		}

		return toPos;
	}

	// 计算一个角色附近的具有一定的偏移
	public Vector3 CalcAssistPosition(bool bUseInitPosition, bool bClockwise)
	{
		Vector3 forward = this.GetForward();
		if (bUseInitPosition)
		{
			forward = (m_initRotation * Vector3.forward).normalized;
		}

		// A 135 degree turn about Y points the offset back and to one side. A positive angle turns
		// clockwise seen from above, and the offset is one unit long.
		float roate = 135;
		if (!bClockwise)
		{
			roate = -135;
		}

		float poorDistance = 1f;
		Vector3 offset = (Quaternion.Euler(0, roate, 0) * forward).normalized * poorDistance;

		Vector3 toPos = GetPosition() + offset;
		if (bUseInitPosition)
		{
			toPos = m_initPosition + offset;
		}

		if (GetMap() != null)
		{
			Vector3 posOut;
			if (!GetMap().IsPositionReachable(toPos, out posOut))
			{
				toPos = posOut;
			}
		}

		return toPos;
	}

	// 获取可达到的动作状态列表。
	public List<eAnimatorState> GetNextSklStateCandidate(eAnimatorState eState)
	{
		List<eAnimatorState> candidates = null;

		// Candidates exist only for skill states or for the model's last attack state. Any other
		// state returns null, not an empty list.
		if (IcAnimatorState.IsSklState(eState) ||
		    (this.GetRoleShowData() != null &&
		     this.GetRoleShowData().model != null &&
		     this.GetRoleShowData().model.IsLastAtk(eState))
			)
		{
			IcAnimatorStateInfo pOwner = this.GetAnimatorStateInfo(eState);
			if (pOwner != null)
			{
				candidates = pOwner.transitionsToAtkSkl;
			}
		}

		return candidates;
	}

	// 获得表现。
	public CBaseSkill GetNextComboSkill(eAnimatorState eState)
	{
        return null;
    }

    /// <summary>
    /// 子类可以重写
    /// 不同AI可以重写
    /// </summary>
    public virtual CBaseSkill SelectSkillByAI() 
    {
        return RandomUseSkill();//默认行为直接随机释放招式
    }

    /// <summary>
    /// 随机从 m_oUseSkill 中挑选可以使用的技能
    /// </summary>
    protected CBaseSkill RandomUseSkill() 
    {
        // Makes Count random draws that may repeat, so a skill can be checked twice while another
        // is never checked. The result can be null even when a usable skill exists. A returned
        // skill has already had this role set as its host.
        if (m_oUseSkill.Count > 0)
        {
            for (int i = m_oUseSkill.Count, num = 0; num < i; num++)
            {
                int useSkillIndex = UnityEngine.Random.Range(0, i);
                CBaseSkill useSkill = m_oUseSkill[useSkillIndex];
                float fTimeSpent, fTimeTot;
                if (useSkill != null && !useSkill.GetCoolDownState(out fTimeSpent, out fTimeTot))
                {
                    useSkill.SetHost(this);
                    return useSkill;
                }
            }
        }
        return null;
    }

	// 主动技能排序。
	public virtual void SortActiveSkill()
	{
	}

	// 主动技能选择。
	public virtual CBaseSkill SelectActiveSkill()
	{
		return null;
	}

	// 治疗技能选择。
	public virtual CBaseSkill SelectCureSkill()
	{
		return null;
	}

	// 缓存下一个连击技能
	public void CacheNextComboSkill(CBaseSkill skill)
	{
		m_nextComboSkill = skill;
	}

	// 获取最小可移动距离。此距离对于小于它的移动没有效果。
	public float GetMinMoveDistance()
	{
		// fix Null delegate error
		if (moveController != null)
		{
			return moveController.minMoveDistance;
		}

		return 0.0f;
	}

	// 获取移动控制器所用的 Animator
	public Animator GetMoveAnimator()
	{
		// fix Null delegate error
		if (moveController != null)
		{
			return moveController.GetComponentInChildren<Animator>();
		}

		return null;
	}

	// 翻滚距离
	public float GetRollDistance()
	{
        IcAnimatorStateInfo oStateInfo = GetAnimatorStateInfo(eAnimatorState.roll);
        if (oStateInfo != null)
        {
            return oStateInfo.motionDistance;
        }
		return 6.0f;
	}

	// 判断 this 是否能用技能打到 player.
	public bool IsInAttackRange(IcRole pTarget, CBaseSkill pSkill = null)
	{
		if (pTarget == null)
		{
			// The test uses squared distance on the XZ plane only, so height is ignored. Because
			// the comparison is strict, a target exactly on the edge counts as out of range.
			return false;
		}

		Vector3 targetPos = pTarget.GetPosition();
		float targetBRadius = pTarget.GetBRadius();

		float radius = 0;
		if (pSkill == null)
		{
			// SCAN_RADIUS is read in hundredths. Example: 350 gives 3.5, plus a target radius of
			// 0.5 gives 4, compared as 16 against the squared distance.
			radius = GetValidAttr((int)IPD.SCAN_RADIUS) / 100.0f + targetBRadius;
		}
		else
		{
			radius = pSkill.GetAttackRange() + targetBRadius;
		}

		return (radius * radius) > IcMathUtil.SqrMagnitudeXZ(targetPos, this.GetPosition());
	}

	// 搜寻最佳攻击目标
	public IcRole GetAttackTarget()
	{
		IcRole target = null;

		if (m_pTargSys != null)
		{
			target = m_pTargSys.GetAttackTarget();
		}

		return target;
	}

	// 目标搜寻
	public IcRole GetTarget(int iTypeId, IcRole_TargetingSystem.eNearestEnemyCriterion criterion = IcRole_TargetingSystem.eNearestEnemyCriterion.angle_distance)
	{
		IcRole target = null;

		if (m_pTargSys != null)
		{
			target = m_pTargSys.GetTarget(iTypeId, criterion);
		}

		return target;
	}

	public void GetAttackTargetAsync(IcRole_TargetingSystem.OnTargetFound callback)
	{
		if (m_pTargSys != null)
		{
			m_pTargSys.GetAttackTargetAsync(callback);
		}
		else
		{
			// With no targeting system the callback still fires, with null, so callers waiting on
			// it are not left hanging.
			if (callback != null)
			{
				callback(null);
			}
		}
	}

	// 目标搜寻
	public IcRole GetCureTarget(CBaseSkill pSkill = null)
	{
		IcRole target = null;
		if( m_pTargSys != null )
		{
			target = m_pTargSys.GetCureTarget( pSkill );
		}
		return target;
	}

	// 添加威胁值 。
	public void AddThreatValue(int roleId, int num)
	{
		if (m_pSensoryMem != null)
		{
			m_pSensoryMem.AddThreatValue(roleId, num);
		}
	}

	//-------------IIcMapBaseObject ---------------
	//    是否是可见状态。
	public bool IsVisible(IcRole observer)
	{
		if (!IsExist())
		{
			return false;
		}

		// State flag 128 hides the role from every observer; the observer argument is not
		// consulted.
		if (IsStateAttr(128L))
		{
			return false;
		}

		return true;
	}

	// 是否存在，角色是否可用 
	public bool IsExist()
	{
		if (!IsLoaded() || !m_bEnable || m_gameObject == null)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 切换Skin.注意：RoleShowdata和Equip列表保持不变
	/// </summary>
	public void ChangeAppearance(int roleTypeId)
	{
		IcRoleInfo targetRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(roleTypeId);
		if (targetRoleInfo == null)
		{
			return;
		}

		// The flag is set before the reload, and RestoreAppearance and Dead read it to know a
		// temporary skin is active.
		SetStateAttr(4L, true);

		this.CopyRoleAppearance(targetRoleInfo);

		// Roles whose extra data has a positive slowMotion value also get their boss info panel
		// rebuilt with the new appearance.
		if (this.m_extraData != null && this.m_extraData.GetInt("slowMotion") > 0)
		{
			IcFightUIMessage fightmsg = IcCommonUIManager.Instance.FightUIMessageManage;
			if (fightmsg != null)
			{
				fightmsg.InitBossInfo(this);
			}
		}

		// 保存位置信息
		Vector3 initPosition = this.GetPosition();
		// The current pose is stored before DestroyRole so it is not lost when the role is
		// rebuilt.
		Quaternion initRotation = this.GetRotation();

		m_initPosition = initPosition;
		m_initRotation = initRotation;

		// 重新创建
		this.DestroyRole();
		this.CreateRole();
	}

	/// <summary>
	/// 恢复Skin.
	/// 如果没有临时变身表现，那么此方法不会有任何效果。
	/// </summary>
	/// <param name="onLoaded">重新加载完成后的回调</param>
	public void RestoreAppearance(IcRole.OnLoaded onLoaded = null)
	{
		bool bAppearanceChanged = IsStateAttr(4L);

		// 之前没有变身，那么此方法不会有任何效果
		if (!bAppearanceChanged)
		{
			return;
		}

		// The flag is cleared and the role's own m_roleInfo is applied again, undoing
		// ChangeAppearance.
		SetStateAttr(4L, false);

		CopyRoleAppearance(m_roleInfo);

		if (CGameWorld.MainRole().IsBornServant(this))		// 添加玩家主角的唯一的侍从角色，则其外观需要显示成装备状态
		{
			this.SetRoleShowToEquip(true);
		}
		
		// 保存位置信息
		Vector3 initPosition = this.GetPosition();
		Quaternion initRotation = this.GetRotation();

		m_initPosition = initPosition;
		m_initRotation = initRotation;

		// 重新创建
		this.DestroyRole();
		if (onLoaded != null)
		{
			// The callback is subscribed before CreateRole, so it is in place whenever loading
			// finishes.
			OnRoleLoaded += onLoaded;
		}
		this.CreateRole();
	}

	// 切换角色模型等级
	public void ChangeRoleType(int roleTypeId)
	{
		IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(roleTypeId);
		if (roleInfo == null)
		{
			return;
		}

		// 设置角色模型数据
		this.CopyChangeRole(roleInfo);
		// 改变模型外观
		this.CopyRoleAppearance(roleInfo);

		// 重新初始化AI
		this.InitAI();

		if (this.m_extraData != null && this.m_extraData.GetInt("slowMotion") > 0)
		{
			IcFightUIMessage fightmsg = IcCommonUIManager.Instance.FightUIMessageManage;
			if (fightmsg != null)
			{
				fightmsg.InitBossInfo(this);
			}
		}

		// 保存位置信息
		Vector3 initPosition = this.GetPosition();
		Quaternion initRotation = this.GetRotation();

		m_initPosition = initPosition;
		m_initRotation = initRotation;

		// 重新创建
		this.DestroyRole();
		this.CreateRole();
	}

	public bool OnEquip(TEquipNode equip,bool resetAction,int cxEffectId,int cxAttr,int cxEffectLevel)
	{
		if (equip == null)
		{
			return false;
		}

		string equipName = string.Format("{0}/{1}", equip.equipPath, equip.equipName);
		if (string.IsNullOrEmpty(equipName))
		{
			return false;
		}

		// 判断佩戴的是否是武器。
		bool bIsWeapon = (equip.equipPart == (int)eMount.EMO_RightHand || equip.equipPart == (int)eMount.EMO_LeftHand);
		
		bool ok = true;
		
        if (bIsWeapon && IsJianXian())
        {
            ok = m_equipManager.SetSword(equipName);
        }
        else
        {
            ok = m_equipManager.ChangeEquipment(equip.equipTypeId, equipName, equip.equipPart);
        }

		return ok;
	}

	public void ApplySwordOffset(Vector3 offset)
	{
		if (this.m_equipManager != null)
		{
			this.m_equipManager.ApplySwordOffset(offset);
		}
	}

	public void ReverseSwordOffset()
	{
		if (this.m_equipManager != null)
		{
			this.m_equipManager.ReverseSwordOffset();
		}
	}

	public IcRide GetRide()
	{
		if (this.m_equipManager == null)
		{
			return null;
		}
		// Whatever sits in the vehicle mount slot is returned only if it is an IcRide; otherwise
		// the result is null.
		return (m_equipManager.GetEquipment((int)eMount.EMO_Vehicle) as IcRide);
	}

	// 是否骑著坐骑
	public bool HasRide()
	{
		IcRide ride = this.GetRide();
		// A ride that exists but has not finished loading does not count as mounted.
		if (ride != null && ride.loaded)
		{
			return true;
		}

		return false;
	}

	public void OnLevelUp()
	{
	}

	public void ChangeStateAttr(int stateAttr)
	{
		this.m_StateAttr = stateAttr;
	}

	// 初始化角色分类AI
	public void InitAI()
	{
		// 装载技能组
		this.InitRoleSkill();

		// 是否加载
		if (this.IsExist())
		{
			// 无条件触发并转移状态
			this.UseSkillImmediate(this.m_pImpactSkill, this, 0);
		}
		else
		{
			IcRole.OnLoaded function = (IcRole r) =>
			{//-----------前置技能触发---
				this.UseSkillImmediate(this.m_pImpactSkill, r, 0);
			};
			OnRoleLoaded += function;
		}

		// 置入AI控制状态
		this.SetControlledByAI(true);
	}

	private void InitNPCPathAndTriggerCommand()
	{	
		// Runs only on escort maps and only for a positive path id. A missing path is logged but
		// not treated as fatal.
		if (GetMap() != null && GetMap().IsEscortMap() && GetPathId() > 0)
		{
			IcNPCPath path = CGameWorld.GetRoleManager().GetNPCPath(GetPathId());
			if (path != null)
			{
				bool bOK = this.SetNPCPath(path);
				if (bOK)
				{
					// Only after the path is accepted does this role become the map's trigger
					// command and escort role.
					GetMap().m_triggerCommand = this;
					GetMap().escortRole = this.m_iId;
				}
			}
			else
			{
				IcLog.LogWarning(string.Format("{0} NPCPath {1} not found.", this.GetLogName(), GetPathId()));
			}
		}
	}

	private void InitEscortMapFollow()
	{
	}
	// Role进入地图触发效果。
	private void EnterMap()
	{
		if (m_NowMap == null )
		{
			return;
		}

		// Any tip coroutine from an earlier map entry is stopped so it cannot show on the new map.
		if (m_enterMapHandler != null)
		{
			m_enterMapHandler.Stop();
		}

		// Role初始化时可能试图切换地图。
		if (this == CGameWorld.FightRole())
		{
			// Only the fight role gets map-entry effects. Most world maps show a delayed tip, and
			// the two listed map ids are left out.
			if(m_NowMap.IsWorldMap())
			{
				if( m_NowMap.m_iId != 521 && m_NowMap.m_iId != 531 )
				{
					m_enterMapHandler = new IcCoroutine(ShowTuanZhanMapTip ());
				}
			}
			else if (m_NowMap.IsArenaTowerMap()){
				CGameWorld.GetCameraManager().SetCameraRotation(20,45,0);

			}
		}
	}

	IEnumerator ShowTuanZhanMapTip()
	{
		yield return new WaitForSeconds(3.5f);
		int phyle = GetAttr ((int)IPD.PHYLE);

		// The tip text key depends on the PHYLE attribute; for example, phyle 2 looks up
		// Tuanzhan_Start_Tip_2.
		string key = "Tuanzhan_Start_Tip_" + phyle.ToString ();

		string strInfo = Language.Get(key);
		IcMessageQueue.PushMessage(strInfo);
	}

	public bool SetNPCPath(IcNPCPath path)
	{
		//-------------路线不为空-------------
		if (m_fight != null)
		{
			if (m_fight.SetNPCPath(path))
			{
				// The damage counter is created or zeroed only when the fight AI accepts the path,
				// so the hit count starts fresh for each escort run.
				if (m_damageCounter == null)
				{
					m_damageCounter = new IcDamageCounter();
				}
				else
				{
					m_damageCounter.Reset();
				}
				return true;
			}
		}

		return false;
	}

	// 是否在地图初始化时受过攻击
	public bool IsDamageCounterZero()
	{
		 
		// A role that never got a path has no counter and reports false, not zero hits.
		if (m_damageCounter == null)
		{
			return false;
		}

		return m_damageCounter.GetHitCount() == 0;
	}

	// 设置聚光等灯光效果。
	private void InitLight()
	{
		// 只有主角有此效果
		if (this != CGameWorld.FightRole())
		{
			return;
		}

		// The light is added only on non-world maps and is attached under the role's center node.
		if (CGameWorld.GetMap() != null && CGameWorld.GetMap().GetMapType() != eMapType.WorldMap)
		{
			Light lightPrefab = CGameWorld.GetResources().FightRoleLight;
			if (lightPrefab != null)
			{
				GameObject lightGameObject = UnityEngine.Object.Instantiate(lightPrefab.gameObject) as GameObject;
				if (lightGameObject != null)
				{
					CUtil.AddChild(this.GetNode(eActorNode.center).transform, lightGameObject.transform);
				}
				else
				{
					IcLog.LogWarning(string.Format("instantiate asset {0} failed.", lightPrefab.name));
				}
			}
		}
	}

	// 设置特效（轮廓线等）
	private void InitSpecialShader()
	{
		if (!this.IsPlayerType())
		{
		}
	}

	public void SetAutoFight(bool enable)
	{
        SetControlledByAI(enable);
	}

	//--------------清除角色技能冷却--------------------
	public void ClearSkillCoolDown()
	{
		if (this.m_pSkillpack != null)
		{
			m_pSkillpack.ClearCoolDown();
		}
	}

	//画帧表现
	public void DrawAssist()
	{
	}

	private void DrawServerPosition()
	{
		if (!CGameWorld.GetDebugGizmos().m_drawAssist)
		{
			return;
		}

		if (!CGameWorld.IsGameOnline())
		{
			return;
		}
		
		// The server position is drawn only when debug drawing is on and the server drives
		// positions, which rules out offline play and client-run dungeons.
		if (CGameWorld.GetMap() == null || CGameWorld.GetMap().IsClientDungeonMap())
		{
			return;
		}

		m_serverPosition = CGameWorld.GetSceneManager().GetPosition(m_serverPositionX, m_serverPositionZ, eMapHeightType.raycast);
		CGameWorld.GetDebugGizmos().DrawSphere(eDebugGizmosType.serverRolePosition, GetId(), m_serverPosition, 0.2f, Color.red);
	}

	public bool ReadPlayerSeeInfo( CG_CmdPacket pPacket )
	{
		if (null == pPacket)
		{
			return false;
		}
		// Fields must be read in exactly this order to match the packet layout, because each read
		// moves past the previous field.
		m_iDataId = pPacket.ReadInt();
		int len = pPacket.ReadShort();
		SetAttr( (int)IPD.LEVEL, len);
		// Derived attributes are recounted right after the level is set so they reflect the new
		// level.
		CountAttr();
		int phyle = pPacket.ReadSByte();
		SetAttr( (int)IPD.PHYLE , phyle);
		m_name = pPacket.ReadString();
		this.ReadShow(pPacket);
		// The ReadShow call above sets the state flags that decide whether this extra string is
		// present in the packet.
		if(this.IsStateAttr(33554436L))
		{
			m_newTopInfo = pPacket.ReadString();
		}
		
		// Optional blocks follow the mask and are read in the order of bits 2, 8, 1, 64, 4. The
		// order must match the sender, whatever the bit values are.
		int mask = pPacket.ReadSByte();

		if (CUtil.IsBitSet(mask, 2))
		{				
			m_iGuildId = pPacket.ReadInt();
			guildName = pPacket.ReadString();
		}	
		
		if (CUtil.IsBitSet(mask, 8))
		{	
			m_iEnemyGuildId = pPacket.ReadInt();	
		}

		if (CUtil.IsBitSet(mask, 1))
		{				
			var teamId = pPacket.ReadShort();
			var teamState = pPacket.ReadSByte();
		}

		if (CUtil.IsBitSet(mask, 64))
		{
			this.SetJunXian(pPacket.ReadSByte());

			this.UpdateTitle();
		}

		if (CUtil.IsBitSet(mask, 4))
		{	
			m_iVipLvl = pPacket.ReadSByte();

			this.SetVipEffect(m_iVipLvl);

			this.UpdateTitle();
		}

		return true;
	}	
    #endregion

    #region 关卡信息相关
    // 增加关卡信息 
    public void AddGuanKaStar(int iGuanId, int iStar, int iWinNum)
    {
        stGuanInfo guanInfo = null;
        // An existing entry is overwritten with the new stars and win count rather than added to.
        if (m_guanKaStar.TryGetValue(iGuanId, out guanInfo))
        {
            guanInfo.m_iStar = iStar;
            guanInfo.m_WinNum = iWinNum;
        }
        else
        {
            guanInfo = new stGuanInfo();
            guanInfo.m_iStar = iStar;
            guanInfo.m_WinNum = iWinNum;
            m_guanKaStar.Add(iGuanId, guanInfo);
        }
    }

    public int GetAllGuanKaStarSum()
    {
        int iStar = 0;
        foreach (stGuanInfo guanInfo in m_guanKaStar.Values)
        {
            iStar += guanInfo.m_iStar;
        }

        return iStar;
    }

	public int GetDungeonStar(int dungeonId)
	{
		int dungeonStar = 0;
        IcDungeonInfo info = CGameWorld.GetSceneManager().GetDungeonInfo(dungeonId);
		if(info != null)
		{
            // Only the first three map slots are read, and non-positive ids are skipped.
            for (int j = 0; j < 3; j++)
            {
                if (info.maps[j] > 0)
                {
                    dungeonStar += this.GetGuanStar((short)info.maps[j]);
                }
            }
		}
		return dungeonStar;
	}
    // 获取关卡星数。
    public int GetGuanStar(short iGuanId)
    {
        stGuanInfo guanInfo = null;
        if (m_guanKaStar.TryGetValue(iGuanId, out guanInfo))
        {
            return guanInfo.m_iStar;
        }

        return 0;
    }   

    // 获取获胜次数.
    public int GetGuanNum(short iGuanId)
    {
        stGuanInfo guanInfo = null;
        if (m_guanKaStar.TryGetValue(iGuanId, out guanInfo))
        {
            return guanInfo.m_WinNum;
        }

        return 0;
    }

	// 获取章节总星数
	public int GetChapterStar(int iTraceId, stMapNodeTrace pTrace = null)
	{
		if (null == pTrace)
		{
			// The trace is looked up by id only when the caller did not pass one.
			pTrace = IcWorldMap.instance.FindLevelTrace(iTraceId);
		}

		if (null == pTrace)
		{
			return 0;
		}

		int iStar = 0;
		for (int i = pTrace.nodeList.Count, j = 0; j < i; ++j)
		{
			iStar += GetGuanStar((short)pTrace.nodeList[j]);
		}

		return iStar;
	}

    public void ClearGuanInfo()
    {
        m_guanKaStar.Clear();
    }

    public stMapNodeTrace ChapterBox
    {
        get { return m_pChapterBox; }
        set { this.m_pChapterBox = value; }
    }

    //章节宝箱判断
    public void CleckChapterBox()
    {
        m_pChapterBox = null;
        IcWorldMap oMap = IcWorldMap.instance;
        if (null == oMap)
        {
            return;
        }
        // The first chapter found with less than one star ends the whole search, so later chapters
        // are not checked.
        foreach (stMapNodeTrace oTraceNode in oMap.mapNodeTrace.Values)
        {
            int iStar = GetChapterStar(0, oTraceNode);
            if (iStar < 1)
            {
                return;
            }
            // This equals the chapter's node count. Example: for 12 nodes, box 0 needs 30 stars,
            // box 1 needs 24 and box 2 needs 36.
            int iMin = oTraceNode.nodeList.Count * 3 / 3;
            for (int i = 0; i < 3; ++i)
            {
                if (0 == i)
                {
                    if (iStar < 30)
                    {
                        break;
                    }
                }
                else if (iStar < iMin * (i + 1))
                {
                    break;
                }
                // The first box reached but not yet claimed is stored in m_pChapterBox, and the
                // search stops there.
                if (!oMap.IsGetChapterBox(oTraceNode.id, i))
                {
                    m_pChapterBox = oTraceNode;
                    return;
                }
            }
        }
    }
    #endregion
}
