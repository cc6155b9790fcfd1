/*
 * Delivers this role's skill hits, reacts to incoming damage, and drives gesture input and
 * movement. Hit sends a skill that carries fight data to HitOfFightData, which either applies the
 * hit to all targets at once or creates a copied path skill, registers it with m_pSkillpack and
 * records the used hit count on the fight data. Incoming damage is queued by AddHpEvent in
 * m_hpEvents and may trigger Beaten at once; ShowDamage later empties that queue to show floating
 * text, apply client-side HP and handle death. Beaten combines the matchup rules from
 * CheckFallAndBeaten with the m_fallCD/m_beatenCD cooldowns and random rolls to choose a fall or
 * beaten animator state. Movement goes through moveController or navmeshAgent, whichever the role
 * has.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗角色
/// </summary>
public partial class IcRole : CBaseCreature {

	/// <summary>
	/// Handles one hit index of a skill that carries fight data. Self and team skills only apply
	/// the fight data's state attributes. Pet, scene and unknown effect objects stop with no
	/// effect. Enemy, single-friend and center skills go on to either the projectile branches or an
	/// immediate hit. Every branch that produces a hit calls SetUsedHitCount(hitIndex + 1) on
	/// fightData.
	/// </summary>
	private void HitOfFightData(CBaseSkill skill, IcFightData fightData, int hitIndex) {
		if (skill == null || fightData == null) {
			return;
		}

		// The camera shakes only for the local fight role. Attribute 60 is compared with a roll
		// from 0 to 99, so 30 shakes on rolls 0-29. A value of 100 or more always shakes, and 0 or
		// less never does.
		if (this == CGameWorld.FightRole()) {
			// 地震几率发动
			int randVal = UnityEngine.Random.Range(0, 100);
			int attrVal = skill.GetAttr(60);
			if (attrVal > randVal) {
				CGameWorld.GetCameraManager().ShakeCamera();
			}
		}
		
		eEffectObject effEnum = skill.GetEffectObject();
		switch (effEnum) {
		case eEffectObject.EFFECT_SELF:
		case eEffectObject.EFFECT_TEAM:
			// Self and team skills carry their whole effect as state attributes, so no projectile
			// and no per-target hit is made.
			SetStateAttr(fightData.m_roleStateAttr);
			return;
		case eEffectObject.EFFECT_ENEMY:
		case eEffectObject.EFFECT_SINGLE_FRIEND:
			break;
		case eEffectObject.EFFECT_CENTER:
			break;
		case eEffectObject.EFFECT_PET:	// 宠物
			return;
		case eEffectObject.EFFECT_SCENE:	// 场景目标
			return;
		default:
			IcLog.LogError(string.Format("unimplement skill eEffectObject={0}.", effEnum), null);
			return;
		}

		// 飞行攻击
		if (skill.IsPathSkill()) {
			// 获取弹道ID
			int flyId = skill.GetAttr(19);	
			// A zero projectile id only produces a warning; the branches below still run with it.
			if (flyId == 0) {
				IcLog.LogWarning(string.Format("skill effect SATTR_FLY_ID is 0, skillId={0}.", skill.m_iTypeId), null);
			}
			
			// Normal and missile skills need a cached target. If there is none, nothing is created
			// and the hit index is not marked as used.
			if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_NORMAL 
				|| skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_MISSILE) {
				IcRole target = skill.GetCachedTarget();
				if (target != null) {
					// 产生子弹
					CBaseSkill pathSkill = (CBaseSkill)skill.CreateCopy();
					// The copy is handed the source skill's fight data object itself, not one
					// built per target as in the vampire branch.
					pathSkill.mFightData = skill.mFightData;	// 注意,这里用拷贝的数据
					pathSkill.mCasterId = GetId();
					
					eActorNode missileNode = pathSkill.GetSkillInfo().m_actorNode;
					GameObject missileNodeObject = GetNode(missileNode);
					if (missileNodeObject != null) {
						// The tracer flies from the caster's configured actor node to the target's
						// blood node at the skill's fly speed. The returned effect id links the
						// visual to the path skill.
						pathSkill.mEffectId = CGameWorld.GetEffectManager().AddEffectTracer(flyId, missileNodeObject, target.GetNode(eActorNode.blood), pathSkill.GetFlySpeed());
						pathSkill.mPosition = missileNodeObject.transform.position;
						pathSkill.mHitIndex = hitIndex;
						// The index is marked only after the tracer exists, so a missing missile
						// node leaves the hit unconsumed.
						fightData.SetUsedHitCount(hitIndex + 1);
						// Without a skill pack the copy is not registered, although the effect has
						// already been created.
						if (m_pSkillpack != null) {
							m_pSkillpack.AddPathSkill(pathSkill);
						}
					} else {
						IcLog.LogWarning(string.Format("role {0} missileNode not found.", GetLogName()), null);
					}
				}
			}
			else if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_EMISSION) {
				// 发射类型
				CBaseSkill pathSkill = (CBaseSkill)skill.CreateCopy();
				pathSkill.mFightData = skill.mFightData;	// 注意,这里用拷贝的数据
				pathSkill.mCasterId = GetId();
				
				eActorNode missileNode = pathSkill.GetSkillInfo().m_actorNode;
				GameObject missileNodeObject = GetNode(missileNode);
				if (missileNodeObject != null) {
					// Emission fires along the caster's facing direction, so unlike the tracer
					// branch it needs no cached target.
					Vector3 dir = GetForward();
					int extraRange = pathSkill.GetAttr(15);
					// Attribute 30 is used as the emission angle here, while the sword branch
					// below reads it as extra range.
					float angle = pathSkill.GetAttr(30);
					int lifeType = pathSkill.GetAttr(18);
					pathSkill.mEffectId = CGameWorld.GetEffectManager().AddEffectEmission(
						flyId, missileNodeObject, pathSkill.GetDamageRange(), dir, extraRange, angle,
						pathSkill.GetFlySpeed(), lifeType);
					pathSkill.mPosition = missileNodeObject.transform.position;
					pathSkill.mHitIndex = hitIndex;
					fightData.SetUsedHitCount(hitIndex + 1);
					if (m_pSkillpack != null) {
						m_pSkillpack.AddPathSkill(pathSkill);
					}
				} else {
					IcLog.LogWarning(string.Format("role {0} missileNode not found.", GetLogName()), null);
				}
			}
			else if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_THROW_AT) {
				// This is a direct cast, so a copy of another type throws instead of becoming
				// null. The check below only guards a null copy or missing skill info.
				IcSkillPath pathSkill = (IcSkillPath)skill.CreateCopy();
				if (pathSkill != null && pathSkill.GetSkillInfo() != null) {
					pathSkill.mFightData = skill.mFightData;	// 注意,这里用拷贝的数据
					pathSkill.mCasterId = GetId();
					pathSkill.mHitIndex = hitIndex;
					// In this branch the index is marked before the throw is set up, so it is
					// consumed whichever aim path follows.
					fightData.SetUsedHitCount(hitIndex + 1);
					
					List<IcRole> targets = skill.GetCachedTargets();
					int flyType = pathSkill.GetAttr(16);

					eActorNode missileNode = pathSkill.GetSkillInfo().m_actorNode;
					// The client parameter chooses the aim point. About 0 aims at the blood node
					// (or, with no target, at missile-node height); any other value aims at ground
					// level.
					float param = skill.GetEffectObjectClientParam();
					if (targets != null && targets.Count > 0 && targets[0] != null && targets[0].GetGameObject() != null) {
						Transform target = null;
						if (Mathf.Approximately(param, 0.0f)) {
							// 默认射向血脉
							target = targets[0].GetNodeTransform(eActorNode.blood);
						} else {
							// 射向脚下
							target = targets[0].GetGameObject().transform;
						}
						// Only the first cached target is thrown at; the motion that ThrowAt
						// returns is stored on the path skill.
						pathSkill.m_motion = ThrowAt(missileNode, target, flyId, param, 1080.0f, pathSkill.GetFlyTime(), flyType);
					} else {
						// 坐标攻击
						Vector3 endPos = Vector3.zero;
						// With no usable target the end point is attack range straight ahead. For
						// example, range 5 facing +z from (0,0,0) gives (0,0,5) for a ground aim.
						if (Mathf.Approximately(param, 0.0f)) {
							// 默认射向血脉
							endPos = GetNodePosition(missileNode) + (GetForward() * pathSkill.GetAttackRange());
						} else {
							// 射向脚下
							endPos = GetPosition() + (GetForward() * pathSkill.GetAttackRange());
						}
						
						pathSkill.m_motion = ThrowAt(missileNode, endPos, flyId, param, 1080.0f, pathSkill.GetFlyTime(), flyType);
					}	
					if (m_pSkillpack != null) {
						m_pSkillpack.AddPathSkill(pathSkill);
					}
				}
			}
			else if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_VAMPIRE) {
				// Vampire throws run in reverse: each target throws from its own blood node back
				// to the caster's node, one path skill per live target.
				List<IcRole> targets = skill.GetCachedTargets();
				if (targets != null && targets.Count > 0) {
					int flyType = 0;
					Transform casterNode = GetNodeTransform(skill.GetSkillInfo().m_actorNode);
					float flyTime = skill.GetFlyTime();
					for (int i = 0; i < targets.Count; i++) {
						IcRole target = targets[i];
						if (target != null) {
							IcSkillPath pathSkill = (IcSkillPath)skill.CreateCopy();
							if (pathSkill != null && pathSkill.GetSkillInfo() != null) {
								// Each copy gets fight data created for its own target id, so
								// per-target results stay separate.
								pathSkill.mFightData = fightData.CreateFightData(target.GetId());	// 注意,这里创建拷贝的数据
								pathSkill.mCasterId = GetId();
								pathSkill.mHitIndex = hitIndex;
								fightData.SetUsedHitCount(hitIndex + 1);
								pathSkill.m_motion = target.ThrowAt(eActorNode.blood, casterNode, flyId, 2.0f, 1080.0f, flyTime, flyType);
								if (m_pSkillpack != null) {
									m_pSkillpack.AddPathSkill(pathSkill);
								}
							}
						}
					}
				}
			}
			else {
				// All other client types are sword-style launches handled by LaunchSwordAttack.
				CBaseSkill pathSkill = (CBaseSkill)skill.CreateCopy();
				pathSkill.mFightData = skill.mFightData;	// 注意,这里用拷贝的数据
				pathSkill.mCasterId = GetId();
				pathSkill.mHitIndex = hitIndex;
				fightData.SetUsedHitCount(hitIndex + 1);
	
				List<IcRole> targets = null;
				// Only linear-chase and rotate-around pass their targets on. Other types pass
				// null, so CalcSwordFlyTime keeps the base fly time.
				if (skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_LINEAR_CHASE 
					|| skill.GetEffectObjectClient() == eEffectObjectClient.EFFECT_ROTATE_AROUND) {
					targets = skill.GetCachedTargets();
				}
				
				// 子弹飞行速度和范围对子弹飞行时间影响
				float extraRange = pathSkill.GetAttr(30);
				float flyTime = CalcSwordFlyTime(pathSkill, targets);
				// The array packs, in order, the fly time, the projectile id as a float, the extra
				// range and the damage range.
				pathSkill.mEffectId = LaunchSwordAttack(skill.GetEffectObjectClient(), targets, new float[]{flyTime, flyId, extraRange, pathSkill.GetDamageRange()});
				if (m_pSkillpack != null) {
					m_pSkillpack.AddPathSkill(pathSkill);
				}
			}
		} else {
			// Non-path skills resolve against every target immediately, with no projectile.
			fightData.HitAllTargets(skill, this, hitIndex);
			fightData.SetUsedHitCount(hitIndex + 1);
		}
	}
	
	/// <summary>
	/// Skills that carry fight data take the HitOfFightData route; skills without it go to
	/// HitOfSkill. A null skill is ignored.
	/// </summary>
	public void Hit(CBaseSkill skill, int hitIndex) {
		if (skill != null) {
			IcFightData fightData = skill.mFightData;
			if (fightData != null) {
				HitOfFightData(skill, fightData, hitIndex);
			} else {
				HitOfSkill(skill, hitIndex);
			}
		}
	}
	
	/// <summary>
	/// Per-index hit hook for subclasses; this base version does nothing.
	/// </summary>
	public virtual void Hit(int hitIndex) {
	}

	/// <summary>
	/// 计算剑影飞行时间
	/// </summary>
	private float CalcSwordFlyTime(CBaseSkill pathSkill, List<IcRole> targets) {
		// Scales the base fly time by the distance to the farthest target over the damage range,
		// capped at 1. For example, a 1.0s fly time, farthest target 3 away and damage range 6
		// give scale 0.5, so 0.5s; a target 9 away caps the scale at 1. Squared distances are
		// compared and only one square root is taken. Null or empty targets keep the base time.
		float flyTime = 0.0f;
		if (pathSkill != null) {
			flyTime = pathSkill.GetFlyTime();
			// 调整飞行时间
			if (targets != null && targets.Count > 0) {
				float maxDist = 0.0f;
				for (int i = 0; i < targets.Count; i++) {
					if (targets[i] != null) {
						float curDist = (targets[i].GetPosition() - this.GetPosition()).sqrMagnitude;
						if (curDist > maxDist) {
							maxDist = curDist;
						}
					}
				}
				float scale = Mathf.Sqrt(maxDist) / pathSkill.GetDamageRange();
				if (scale > 1.0f) {
					scale = 1.0f;
				}
				flyTime *= scale;
			}
		}
		return flyTime;
	}
	
	// 被攻击时动态返回播放的状态：击飞状态时转跑步状态
	public virtual bool GetToState(eAnimatorState eState, ref eAnimatorState eToState) {
		// Returns false only when no next state is given. After a hit-end state, if the role has
		// not reached its move target, the next state becomes running so movement resumes after
		// the recoil.
		if (eToState == eAnimatorState.none) {
			return false;
		} else {
			if(IcAnimatorState.IsHitEndState(eState))
			{
				if(!this.TargetReached())
				{
					eToState = eAnimatorState.arun;
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Only becoming visible adjusts the HUD height; hiding changes nothing.
	/// </summary>
	private void OnVisible(bool visible) {
		if (visible) {
			AdjustHudHeight(true);
		}
	}

	/// <summary>
	/// 角色被攻击时显示头顶名字、血条
	/// </summary>
	public void OnBeatenShowHud() {
		// Dead roles keep their HUD as it is. The m_hud check uses Unity's object truthiness.
		if (IsAlive()) {
			ShowHud(true);
			if (m_hud) {
				m_hud.ShowHealthBar(true);
				m_hud.ShowTitle(true);
			}
		}
	}

	// 使用IcStateParam战斗动作原型
	private IcStateParam InitHitStateParam(IcStateParam stateParam, int backDistance, int backRate, IcRole enemy) {
		// Builds or fills the knockback parameters. The direction points away from the enemy and
		// backDistance is scaled by 0.01. For example, self at (2,0,0), enemy at the origin and
		// backDistance 150 give (3.5,0,0) before CalcPositionReachable clamps it. When the two
		// positions are equal the normalized direction is zero and the target stays in place. A
		// null enemy only zeroes the beat-back rate and leaves the other fields untouched.
		if (stateParam == null) {
			stateParam = new IcStateParam();
		}
		if (enemy == null) {
			stateParam.mBeatBackRate = 0;
		} else {
			Vector3 oriPos = GetPosition();
			Vector3 targetDirection = (oriPos - enemy.GetPosition()).normalized * (backDistance * 0.01f);
			stateParam.mMotionDistance = backDistance;
			Vector3 targetPos = oriPos + targetDirection;

			targetPos = CalcPositionReachable(targetPos);
			stateParam.mTargetPosition = targetPos;
			stateParam.mBeatBackRate = backRate;
		}
		return stateParam;
	}

	/// <summary>
	/// 设置角色扣血事件
	/// </summary>
	public void AddHpEvent(eHpEventType eType, int hitState, int num, float delay = 0f, IcRole caster = null, CBaseSkill skill = null) {
		// The hit reaction happens now, while the number display is deferred to ShowDamage.
		// Reflect events react whenever the amount is nonzero. Main events react only when a skill
		// is given, and a hit from a fight servant also adds to the main role's hit counter. Zero
		// amounts skip the reaction but are still queued so that miss or immune text can appear.
		if (Mathf.Abs(num) > 0) {
			if (eType == eHpEventType.fangshang) {
				Beaten(hitState, skill, caster);
			} else if (eType == eHpEventType.main) {
				if (skill != null) {
					if (caster != null && caster.IsFightServant) {
						CGameWorld.MainRole().IncreaseHitCounter(1);
					}
					Beaten(hitState, skill, caster);
				}
			}
		}

		IcHpEvent newEvent = new IcHpEvent();
		newEvent.eType = eType;
		newEvent.hitState = hitState;
		newEvent.num = num;
		// startTime records when the event is due, from now plus the delay.
		newEvent.startTime = Time.time + delay;
		newEvent.caster = caster;
		m_hpEvents.Add(newEvent);
	}
	
	/// <summary>
	/// 根据攻击类型计算出可以摔倒或者击打
	/// </summary>
	
	private void CheckFallAndBeaten(
		CBaseSkill skill, IcRole caster, 
		out bool fall, out bool beaten, out float coef, out float fallCD, out float beatenCD) {

		// These defaults mean no reaction, full chance and no cooldown. They are returned for a
		// null skill or caster, or when no matchup below applies, such as a monster hitting a
		// monster.
		fall = false;
		beaten = false;
		coef = 1.0f;
		fallCD = 0.0f;
		beatenCD = 0.0f;
		
		if (skill == null || caster == null) {
			return;
		}
		
		// Attribute 57 decides whether a player hit by a player can react at all. Attribute 58
		// chooses between a weak beaten and a full fall for controlled targets.
		int boomState = skill.GetValidAttr(57);
		int bombState = skill.GetValidAttr(58);	// 霸体状态
		eSkillCategroy skillCategory = skill.GetCategory();
		
		bool isOrdinary = (skillCategory == eSkillCategroy.Ordinary);
		
		// 释放者是主角
		if (caster.IsPlayerType()) {
			// 挨打者是玩家
			if (this.IsPlayerType()) {
				if (isOrdinary) {
					return;
				} else if (boomState == 0) {	// 没有炸弹
					return;
				} else {
					fall = !HasRide();
					beaten = true;
					coef = 1.0f;
					return;
				}
			}
			// 挨打者是被主控
			else if (this.IsControllSkillImm()) {
				if (isOrdinary) {
					return;
				} 
				
				beatenCD = 6.0f;
				if (bombState == 0) {	// 非霸体状态，进出击打
					fall = false;
					beaten = true;
					coef = 0.1f;
					return;
				} else {
					fall = true;
					beaten = true;
					coef = 1.0f;
					fallCD = 6.0f;
					return;
				}
			}
			// 挨打者是怪物
			else if (this.IsMonster(true)) {
				fall = true;
				beaten = true;
				coef = 1.0f;
				return;
			}
		} 
		// 释放者是被控
		else if (this.IsPlayerType()) {
			// 释放者是被被主控的目标
			if (caster.IsControllSkillImm()) {
				beatenCD = 3.0f;
				if (isOrdinary) {
					fall = false;
					beaten = true;
					coef = 1.0f;
					return;
				} else {
					if(!this.HasRide())
					{
						fall = true;
						fallCD = 3.0f;
					}
					beaten = true;	
					coef = 1.0f;
					return;
				}
			}
			// 释放者是怪物
			else if (caster.IsMonster(true)) {
				fall = false;
				beaten = true;
				coef = 1.0f;
				beatenCD = 3.0f;
				return;
			}
		}
	}	
	
	/// <summary>
	/// 角色被攻击
	/// </summary>
	public void Beaten(int hitState, CBaseSkill skill, IcRole caster) {
		// Runs in this order: hit effect, cure check, alarm, white flash, sound, then the fall or
		// beaten decision. Dead roles get none of it.
		if (skill == null) {
			return;
		}
		// 死亡状态不挨打
		if (!IsAlive()) {
			return;
		}
		
		// ----- 挨打模型、指数、特效调整
		int hitEffectId = skill.GetAttr(18);
		
		// 创建受击特效
		if (hitEffectId > 0) {
			// The hit effect is created before the pure-cure check, so healing skills still show
			// their effect at the configured node.
			IcEffectParam effectParam = CGameWorld.GetEffectManager().GetEffectParam(hitEffectId);
			if (effectParam != null) {
				CGameWorld.GetEffectManager().AddEffectPosition(hitEffectId, GetNodePosition(effectParam.m_node));
			}
		}
		
		// 治疗技能不能让角色受击
		if (skill.IsPureCure()) {
			return;
		}
		
		// The alarm shows only when the local fight role is hit by a controlled caster.
		if (caster != null && this == CGameWorld.FightRole() && caster.IsControllSkillImm()) {
			// 被主控
			IcFightUIMessage message = IcCommonUIManager.Instance.FightUIMessageManage;
			if (message != null) {
				message.ShowAlarm();
			}
		}
		
		// 闪白特效开启
		if (m_roleEffect != null) {
			m_roleEffect.SetHighLight(Color.white, 0.20f);
		}
		
		// 产生音效
		if (skill.GetSkillInfo().m_szSkillHitSound != "0") {
			skill.CancelHitAudio();
			skill.hitAudio = PlayAudio(skill.GetSkillInfo().m_szSkillHitSound, 1.0f, false, eRoleAudio.Beaten);
		}

		// A cooldown under 0.01 counts as expired. Both cooldowns are set below after a reaction
		// is applied.
		bool normalBeaten = (m_beatenCD < 0.01f);
		bool normalFall = (m_fallCD < 0.01f);

		// 计算产生击飞的几率
		bool needFall, needBeaten;
		float coef, fallCD, beatenCD;
		CheckFallAndBeaten(
			skill, caster,
			out needFall, out needBeaten, 
			out coef, out fallCD, out beatenCD);
		
		// 软躺特殊循环
		if (normalFall && needFall) {
			// 使用软躺循环特殊动作：击打或者攻击，%变为软躺循环动作
			if ((IsInState(eAnimatorState.fall) || IsInState(eAnimatorState.fall_e))) {
				// While already lying in fall or fall_e, a roll of 0-9 (10%) switches the current
				// state to loop-fall and refreshes the fall cooldown instead of starting a new
				// fall.
				int randValue = UnityEngine.Random.Range(0, 100);
				if (randValue < 10) {
					IcStateParam stateParam = GetCurrentStateParam();
					InitHitStateParam(stateParam, skill.GetValidAttr(53), skill.GetValidAttr(52), caster);
					if (stateParam != null) {
						stateParam.mLoopFall = true;
					}
					m_fallCD = fallCD;
					return;
				}
			}
		}
		
		// 软躺
		int randNum = UnityEngine.Random.Range(0, 100);
		if (normalFall && needFall) {
			// 要解决攻防时间过快造事件控制串
			if (CGameWorld.GetMap() != null && !CGameWorld.GetMap().IsArenaMap() && !CGameWorld.GetMap().IsArenaTowerMap()) {
				int needRand = skill.GetValidAttr(51);
				if (IsInState(eAnimatorState.fall_s) || TryTransition(GetState(), eAnimatorState.fall_s) == true) {
					// Attribute 51 is a percent chance scaled by coef. For example, 40 with coef 1
					// falls on rolls 0-39.
					if (randNum < needRand * coef) {
						IcStateParam stateParam = InitHitStateParam(null, skill.GetValidAttr(53), skill.GetValidAttr(52), caster);
						// A result of 1 uses a normal change; any other result forces the state,
						// so a fall that passed the transition check is still applied.
						if (TryChangeState(eAnimatorState.fall_s, false) == 1) {
							ChangeState(eAnimatorState.fall_s, stateParam);
						} else {
							ChangeStateForce(eAnimatorState.fall_s, stateParam);
						}
						
						m_fallCD = fallCD;
						return;
					}
				}
			}
		}

		// 击打
		randNum = UnityEngine.Random.Range(0, 100);
		// The beaten roll is fresh and independent of the fall roll. Attribute 54 is the chance,
		// 56 the distance and 55 the rate. For a controlled target with coef 0.1, a chance of 80
		// becomes 8, so only rolls 0-7 succeed.
		if (normalBeaten && needBeaten) {
			int needRand = skill.GetValidAttr(54);
			if (IsInState(eAnimatorState.beaten) ||
			    TryTransition(GetState(), eAnimatorState.beaten) == true) {
				if (randNum < needRand * coef) {
					IcStateParam stateParam = InitHitStateParam(
						null, skill.GetValidAttr(56), 
						skill.GetValidAttr(55), caster);
					if (skill.GetSkillInfo() != null) {
						// An m_iAoYiRand of 2 sets the up-down beaten flag on the parameters.
						if (skill.GetSkillInfo().m_iAoYiRand == 2) {
							stateParam.mBeatenUpdown = true;
						}
					}
												
					// 强制设置击打，确保攻防能出击打效果
					// 被挨打是击飞的状态，而且挨打不是攻防时的挨打，可以转击打
					if (TryChangeState(eAnimatorState.beaten, false) == 1) {
						ChangeState(eAnimatorState.beaten, stateParam);
					} else {
						ChangeStateForce(eAnimatorState.beaten, stateParam);
					}
					
					m_beatenCD = beatenCD;
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// 显示血量
	/// </summary>
	public void ShowDamage() {
		// Turns every queued HP event into floating text, and an empty queue returns at once.
		if (m_hpEvents.Count == 0) {
			return;
		}
		
		// 以下条件是否被攻击伙伴:
		// 1:主角伙伴 2:出战种族
		bool mainRoleServant = true;
		int index = 0;
		// mainRoleServant ends up false when this role is one of the main role's fight servants or
		// a team avatar. Those roles show Parry and Hit text; all others show Miss and Normal.
		if (CGameWorld.MainRole().GetFightServantIndex(this, out index)) {
			mainRoleServant = false;
		} else {
			IcTeam playerTeam = CGameWorld.GetTeamManager().GetTeam();
			if (playerTeam != null && playerTeam.GetAvatarRole(m_iDataId) != null) {
				mainRoleServant = false;
			}
		}
		
		for (int i = 0; i < m_hpEvents.Count; i++) {
			IcHpEvent hpEvent = m_hpEvents[i];
			if (hpEvent != null) {
				int num = hpEvent.num;
				// 加血
				if (num > 0) {
					// A heal with hit state 25 uses the FightAddHp text; other heals use AddHp.
					if (hpEvent.hitState == 25) {
						// 种族战回血
						AddDamageUIText(eDamageType.FightAddHp, num);
					} else {
						AddDamageUIText(eDamageType.AddHp, num);
					}
				} else {
					// For a zero amount, good hit states show nothing. States 20, 22, 23 and 24
					// have their own texts, and the rest show Parry or Miss.
					if (num == 0) {
						if (!CmdDefine.IsHitGoodState(hpEvent.hitState)) {
							if (hpEvent.hitState == 20) {
								// 攻击吸收
								AddDamageUIText(eDamageType.XiShou, num);
							} else if (hpEvent.hitState == 24) {
								// 攻击免疫
								AddDamageUIText(eDamageType.Immune, num);
							} else if (hpEvent.hitState == 22) {
								// 物理免疫
								AddDamageUIText(eDamageType.Immune_p, num);
							} else if (hpEvent.hitState == 23) {
								// 魔法免疫
								AddDamageUIText(eDamageType.Immune_m, num);
							} else {
								if (!mainRoleServant) {
									AddDamageUIText(eDamageType.Parry, num);
								} else {
									AddDamageUIText(eDamageType.Miss, num);
								}
							}
						}
					} else {
						// 扣血
						// 角色被攻击时
						OnBeatenShowHud();
						if (CmdDefine.IsHitEleAttState(hpEvent.hitState)) {
							// 目标当前属性元素的对应属性元素
							int feedAttackEnum = hpEvent.hitState - 26 + 3;
							AddDamageUIText((eDamageType)feedAttackEnum, num);
						} else if (CmdDefine.IsHitDoubleState(hpEvent.hitState)) {
							AddDamageUIText(eDamageType.CriticalStrike, num);
						} else if (hpEvent.eType == eHpEventType.fangshang) {
							AddDamageUIText(eDamageType.Refelect, num);
						} else {
							if (!mainRoleServant) {
								AddDamageUIText(eDamageType.Hit, num);
							} else {
								AddDamageUIText(eDamageType.Normal, num);
							}
						}
					}
				}

				// HP changes locally only when offline or on a client dungeon map; otherwise this
				// method leaves HP unchanged.
				if (!CGameWorld.IsGameOnline() || (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsClientDungeonMap())) {
					// 客户端计算的加血目前动态副本中有用
					AddHp(num);
					if (num < 0) {
						// 掉血
						OnDamage();
					}
				}
				
				// Hit state 3 is the death path. Offline or on a client dungeon, the first of two
				// low-HP script slots that has not run and has a positive event number runs once.
				// It first sets attribute 14 to that percent of max HP, so max 2000 and 30 give
				// 600. Otherwise the killer is recorded, the role dies, and the remaining queued
				// events are dropped.
				if (hpEvent.hitState == 3) {
					bool isOnline = CGameWorld.IsGameOnline() && CGameWorld.GetMap() != null && !CGameWorld.GetMap().IsClientDungeonMap();
					if (!isOnline) {
						// 特殊脚本
						for (int j = 0; j < 2; j++) {
							if (!m_bNewScriptValid[j] && GetNewEvenNum(j + 3) > 0) {
								// 因为发生了扣血事件，所以要播放血量低于XX%的脚本
								m_bNewScriptValid[j] = true;
								IcRole temp = CGameWorld.g_ScriptRole;
								// The script role is swapped to this role only while the Lua file
								// runs, and then restored.
								CGameWorld.g_ScriptRole = this;
								
								isOnline = false;
								
								int maxHp = GetAttr(1);
								float coef = GetNewEvenNum(j + 3) / 100.0f;
								SetAttr(14, (int)(maxHp * coef));
								IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/role/{0}/losehp{1}", GetTypeId(), j));

								CGameWorld.g_ScriptRole = temp;
								break;
							}
						}
					}
					
					if (isOnline) {
						m_killedBy = hpEvent.caster;	// 记录击杀者
						Dead(true);

						// 这里清理可以保证客户端战斗对象死后接受不到delta同步
						// 而导致血量恢复的问题
						m_hpEvents.Clear();
						return;
					}
				}
			}
		}

		// The queue is cleared after all events have been processed.
		m_hpEvents.Clear();
	}

	/// <summary>
	/// 获取角色所属公会ID
	/// </summary>
	public int GetGuildId() {
		// The local fight role and the main role's servants report the main role's guild id
		// instead of their own.
		int guildId = m_iGuildId;
		if (this == CGameWorld.FightRole()) {
			guildId = CGameWorld.MainRole().m_iGuildId;
		} else {
			if (CGameWorld.MainRole().IsServant(this)) {
				guildId = CGameWorld.MainRole().m_iGuildId;
			}
		}
		return guildId;
	}
	
	/// <summary>
	/// 主角能否攻击角色
	/// </summary>
	public bool CanAttackBy(IcRole enemy, bool bSamePhyle = false) {
		// 冻结MainRole是因为有Client主动更改MainRole本身的操作产生(比如闯荡模式)
		if (CGameWorld.GetApp().mFreeze) {
			// While the app is frozen, player roles cannot be attacked.
			if (m_PlayerType == ERoleType.EROLE_PLAYER) {
				return false;
			}
		}
		
		if (GetBeatenModel() == EBeatenModel.Model_Invite) {
			return false;
		}

		if (!IsAlive()) {
			return false;
		}

		if (m_bServerDead) {
			return false;
		}

		if (!IsExist()) {
			return false;
		}
		// Any bit set from mask 3072 blocks attacks.
		if (IsStateAttr(3072L)) {
			return false;
		}
		
		// 侦察判定
		if (!IsVisible(enemy)) {
			return false;
		}
		
		// 检查阵营
		if (enemy != null) {
			if (!bSamePhyle) {
				// On map 531, roles with the same name never fight, and roles sharing a nonzero
				// guild id cannot attack each other. On other maps, attribute 24 must differ, or
				// must match when bSamePhyle is set. A null enemy skips these checks.
				if (CGameWorld.GetMap().m_iId == 531) {	// 动态副本 
					if (GetName() != enemy.GetName()) {
						if (m_iGuildId != 0 && m_iGuildId == enemy.GetGuildId()) {
							return false;
						}
					} else {
						return false;
					}
				} else {	// 阵营判定
					// 阵营不同时攻击
					if (GetAttr(24) == enemy.GetAttr(24)) {
						return false;
					}
				}
			} else {
				// 需要相同阵营的判定
				if (GetAttr(24) != enemy.GetAttr(24)) {
					return false;
				}
			}
		}
		
		return true;
	}

	/// <summary>
	/// 主角能否治疗角色
	/// </summary>
	public bool CanCureBy(IcRole friend) {
		if (!IsAlive()) {
			return false;
		}
		
		if (m_bServerDead) {
			return false;
		}

		if (!IsExist()) {
			return false;
		}
		
		// 检查阵营
		if (friend != null) {
			// 阵营判定
			// 动态副本中公会不同的不能互相治疗
			if (CGameWorld.GetMap().m_iId == 531) {	// 动态副本 
				// On map 531, healing needs matching guild ids from GetGuildId, so servants count
				// as the main role's guild.
				if (GetGuildId() != friend.GetGuildId()) {
					return false;
				}
			} else {
				if (GetAttr(24) != friend.GetAttr(24)) {
					return false;
				}
			}
		}
		
		return true;
	}

	/// <summary>
	/// 主角能否复活角色
	/// </summary>
	public bool CanReviveBy(IcRole friend) {
		if (IsAlive()) {
			return false;
		}
		
		CBaseMap curMap = CGameWorld.GetMap();
		// Reviving needs a dead role. Outside client dungeon maps it also needs m_bServerDead.
		if (curMap == null || (!curMap.IsClientDungeonMap() && !m_bServerDead)) {
			return false;
		}
		
		if (!IsExist()) {
			return false;
		}

		// 检查阵营
		if (friend != null) {
			if (GetAttr(24) != friend.GetAttr(24)) {
				return false;
			}
		}
		
		return true;
	}
	
	public bool CanGanRanBy(IcRole caster, int skillType) {
		// Spreading needs another role that is attackable in the same camp (bSamePhyle true), past
		// m_nextGanRanTime, and not already carrying a buf of this skill type.
		if (this == caster) {
			return false;
		}
		if (!CanAttackBy(caster, true)) {
			return false;
		}
		
		if (m_nextGanRanTime > Time.time) {
			return false;
		}
		
		if (m_pSkillpack != null && m_pSkillpack.HasBuf(skillType)) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// 是否能普通攻击
	/// </summary>
	public bool CanAttack() {
		if (!IsAlive()) {
			return false;
		}

		// Only a TryChangeState result of exactly 1 lets a normal attack start.
		if (TryChangeState(eAnimatorState.atk0, false) != 1) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// 指定魔法或者法宝动作
	/// </summary>
	public bool TryUseSkill(bool bMagic = true) {
		// Checks only the current state: skill states for magic, attack states otherwise.
		if (bMagic) {
			if (!IsSkillState()) {
				return false;
			}
		} else {
			if (!IsAttackState()) {
				return false;
			}
		}
		return true;
	}

	public void SetGestureSkill(int gestureType, int skillId) {
		if (m_pSkillpack != null) {
			m_pSkillpack.SetGestureSkill((eSkillGestureType)gestureType, skillId);
		}
	}

	public CBaseSkill GetGestureSkill(eSkillGestureType gestureType) {
		if (m_pSkillpack != null) {
			return m_pSkillpack.GetGestureSkill(gestureType);
		}
		return null;
	}

	public CBaseSkill GetQTESkill(eAnimatorState eState) {
		if (m_pSkillpack != null) {
			return m_pSkillpack.GetQTESkill(eState);
		}
		return null;
	}

	/// <summary>
	/// 手势响应
	/// </summary>
	public void OnGesture(GestureParam param) {

		// The NPC selection is cleared first and set again below only when a role is tapped.
		CGameWorld.GetTaskManager().NowSelectNpc = null;

		switch (param.m_type) {
		// 单点地面
		case GestureType.Tap_Ground:
			ClearFightAI(1.0f);
			break;
		// 单点物体
		case GestureType.Tap_Role:
			bool aiOnRole = false;
			IcRole role = param.m_entity as IcRole;
			if (role != null) {
				// Tapping self opens no interaction, so the role falls through to running toward
				// the tapped point.
				if (role == this) {
				}
				else {
					// 点选主角
					if (role.IsPlayerType()) {
						aiOnRole = true;
						IcRole temp = CGameWorld.g_ScriptRole;
						CGameWorld.g_ScriptRole = role;
						CGameWorld.g_ScriptRole = temp;
						IcCommonUIManager.Instance.ShowRoleFunSelection();
						IcCommonUIManager.Instance.SetNPCRole(role);		
					}

					// 点选NPC对话
					if (role.GetPlayerType() == ERoleType.EROLE_NPC) {
						// For an NPC, the onTap script runs if it is the current task NPC and
						// onFun otherwise, with the script role swapped during the call. The role
						// is then stopped and its dialog audio plays unless the name is "0".
						aiOnRole = true;
						IcRole temp = CGameWorld.g_ScriptRole;
						CGameWorld.g_ScriptRole = role;

						if (CGameWorld.GetTaskManager().IsNowTaskNpc(role.GetTypeId())) {
							IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/role/{0}/onTap", role.GetTypeId()));
						}
						else {
							IcLuaEngine.ExecLuaFile(string.Format("otherdata/lua/role/{0}/onFun", role.GetTypeId()));
						}

						CGameWorld.g_ScriptRole = temp;
						IcCommonUIManager.Instance.SetNPCRole(role);
						IcCommonUIManager.Instance.SetNPCRoleId(role.GetTypeId());
						IcCommonUIManager.Instance.SetMusic(role);
									
						CGameWorld.GetApp().SetRoleStop();
						
						// 播放NPC对话语音
						if (role.GetDialogAudio() != "0") {
							string sndFile = string.Format("dialog/{0}", role.GetDialogAudio());
							role.PlayAudio(sndFile, 1.0f, false, eRoleAudio.Talk);
						}
					}									
				}
				
				// 主角点选NPC
				CGameWorld.GetTaskManager().NowSelectNpc = role;
			}

			// 普通寻路
			if (!aiOnRole) {
				// Taps that opened no player or NPC interaction clear the fight AI, stop
				// navigation and run to the tapped point.
				ClearFightAI(1.0f);
				if (IcNavigationSystem.IsInNavgation()) {
					IcNavigationSystem.Stop();
				}
				RunTo(param.m_vector3, true, false);
			}
			break;
		// 双击地面
		case GestureType.DBTap_Ground:
			break;
		case GestureType.Swipe:
			// 手势控制向左或者向右移动
			if (IsInState(eAnimatorState.roll)) {
				// 处在翻滚状态不可以控制方向
			}
			else {
				// A swipe rolls the roll state's motion distance along the swipe vector. For
				// example, (1,0,0) with distance 4 from the origin targets (4,0,0). From idle or
				// running, the roll starts only if MoveTo succeeds; from other states, RunTo is
				// tried and the roll flag is set whatever the result.
				IcAnimatorStateInfo info = GetAnimatorStateInfo(eAnimatorState.roll);
				if (info != null) {
					Vector3 targetPosition = param.m_vector3 * info.motionDistance + GetPosition();
					TurnTo(param.m_vector3, 36.0f);
					ClearFightAI(1.0f);
					if (IsInState(eAnimatorState.await) 
					    || IsInState(eAnimatorState.arun)) {
						if (MoveTo(targetPosition, true, false, true)) {
							SetRoll(true);
						}
					}
					else {
						RunTo(targetPosition, true, false);
						SetRoll(true);
					}
				}
			}
			
			break;
		// 长按显示范围
		case GestureType.LongPress_ShowHint:
			break;
		// 长按结束调用技能
		case GestureType.LongPress_ReleaseSkill:
			break;
		default:
			break;
		}
	}
	
	public void RunOnTouch(Vector3 mousePos) {
		Vector3 worldPos;
		// Screen taps that miss the ground do nothing.
		if (CGameWorld.GetSceneManager().ScreenToGroundPosition(mousePos, out worldPos)) {
			RunTo(worldPos, true, false);
		}
	}

	/// <summary>
	/// 角色移动到目的位置
	/// </summary>
	public bool RunTo(Vector3 worldPos, bool bSendToServer, bool straight) {
		
		// Needs an existing role in a move state that is not rolling. Server sync applies only to
		// the fight role. If already running, navmeshAgent is tried first and then moveController.
		// Otherwise a transition result other than -1 lets moveController, or else navmeshAgent,
		// start the move before the state is forced to running. Success also clears the reached
		// flag and removes the attack area effect.
		if (!IsExist()) {
			return false;
		}
		if (!IsMoveState()) {
			return false;
		}
		
		// 非主角不用发送
		if (bSendToServer && this != CGameWorld.FightRole()) {
			bSendToServer = false;
		}

		if (IsInState(eAnimatorState.roll)) {
			return false;
		}
		
		if (IsInState(eAnimatorState.arun)) {
			if (navmeshAgent != null) {
				if (navmeshAgent.MoveTo(worldPos, bSendToServer)) {
					m_bTargetReached = false;
					RemoveSkillAttackAreaEffect();
					return true;
				}
			} else if (moveController != null) {
				bool bRet = moveController.MoveTo(worldPos, bSendToServer, straight, false);
				if (bRet) {

					m_bTargetReached = false;
					RemoveSkillAttackAreaEffect();
					return true;
				}
			}
		} else {
			int nRetChange = TryChangeState(eAnimatorState.arun, false);
			
			if (nRetChange != -1) {
					if (moveController != null) {
						bool bRet = moveController.MoveTo(worldPos, bSendToServer, straight, false);
						if (bRet) {
							m_bTargetReached = false;
							ChangeStateForce(eAnimatorState.arun, null);
							RemoveSkillAttackAreaEffect();
							return true;
						}
					} else if (navmeshAgent != null) {
						navmeshAgent.MoveTo(worldPos, bSendToServer);
						m_bTargetReached = false;
						ChangeStateForce(eAnimatorState.arun, null);
						RemoveSkillAttackAreaEffect();
						return true;
					}
			}
		}
		
		return false;
	}

	/// <summary>
	/// 探寻离自己最近的目标
	/// </summary>
	public bool SearchNearestRole(List<IcRole> roles, IcAstarPath.OnPathComplete callback) {
		if (moveController == null) {
			return false;
		}
		return moveController.SearchNearestRole(roles, callback);
	}

	/// <summary>
	/// 获取寻路的方向
	/// </summary>
	public Vector3 CalculateMoveDir(Vector3 destination) {
		// 避免射线法判断寻路阻挡
		if (CGameWorld.GetApp().m_useNavMesh) {
			NavMeshPath path = new NavMeshPath();
			if (navmeshAgent != null) {
				// Returns the unnormalized vector to the first path corner after the start. It is
				// zero when no path exists or the path has fewer than two corners. Without a
				// navmesh it is the straight vector to the destination.
				if (navmeshAgent.navmeshAgent.CalculatePath(destination, path)) {
					if (path.corners.Length > 1) {
						Vector3 dir = path.corners[1] - path.corners[0];
						return dir;
					}
				}
			}
		} else {
			Vector3 dir = destination - GetPosition();
			return dir;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// 角色移动到目的位置
	/// </summary>
	public bool MoveTo(Vector3 worldPos, bool bSendToServer, bool straight, bool bLockRotation) {

		// 非主角不用发送
		if (bSendToServer && this != CGameWorld.FightRole()) {
			// Unlike RunTo, this changes no animator state and does not check rolling or
			// existence.
			bSendToServer = false;
		}

		if (!IsMoveState()) {
			return false;
		}
		if (moveController != null) {
			bool bRet = moveController.MoveTo(worldPos, bSendToServer, straight, bLockRotation);
			if (bRet) {
				m_bTargetReached = false;
				return true;
			}
		} else if(navmeshAgent != null) {
			navmeshAgent.MoveTo(worldPos, true ,bSendToServer);
			m_bTargetReached = false;
			return true;
		}
		return false;
	}

	public void StopMove() {
		// With a navmesh agent the move ends by marking the target reached. StopServerMove is sent
		// with the current position whichever controller the role uses.
		if (navmeshAgent != null) {
			navmeshAgent.targetReached = true;
		} else if (moveController != null) {
			moveController.Stop();
		}
		StopServerMove(GetPosition());
	}
}
