/*
 * Chooses targets for one owner role from the roles its sensory memory lists as recently sensed.
 * Candidates are ranked by sight-cone checks, distance, facing angle, hit-point rate and fight
 * position. For attacks, the role returned by CGameWorld.FightRole() goes straight to
 * nearest-enemy scoring with a bonus for player types. Any other owner first takes its
 * highest-threat enemy and falls back to nearest-enemy scoring. Heal and double-edge searches pick
 * the lowest hit-point rate inside the sight cone. The async attack search stores the caller's
 * callback and answers it either at once or when the path search completes through
 * OnDijPathComplete.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcRole_TargetingSystem
{
	private IcRole m_owner;

	private List<Vector3> m_endPoints = new List<Vector3>();

	/// <summary>
	/// The list searched last by the async path: either the shared sensory-memory buffer or the
	/// scene role list. Each search replaces it.
	/// </summary>
	private List<IcRole> m_sensedRoles;

	/// <summary>
	/// Callback of the latest GetAttackTargetAsync call; a newer call replaces it, so a pending
	/// path result is delivered to the newer callback.
	/// </summary>
	private IcRole_TargetingSystem.OnTargetFound m_targetFoundCB;

	/// <summary>
	/// Candidate buffer reused by StartSearch and handed to the path search, so its contents change
	/// if another search starts before the path completes.
	/// </summary>
	private List<IcRole> m_dijTargetsRoles = new List<IcRole>(8);

	public IcRole_TargetingSystem(IcRole owner)
	{
		this.m_owner = owner;
	}

	public IcRole GetTarget(bool bCure)
	{
		if (bCure)
		{
			return this.GetCureTarget(null);
		}
		return this.GetAttackTarget();
	}

	public IcRole GetTeleKillTarget()
	{
		IcRole result = null;
		if (this.m_owner.GetSensoryMem() == null)
		{
			return result;
		}
		// The role returned by CGameWorld.FightRole() ignores threat and ranks by distance with
		// player types preferred; other owners use the threat table first.
		if (this.m_owner == CGameWorld.FightRole())
		{
			result = this.FindNearestEnemy(IcRole_TargetingSystem.eNearestEnemyCriterion.teleport_kill, true);
		}
		else
		{
			result = this.m_owner.GetSensoryMem().GetMaxThreatEnemy();
			if (result == null)
			{
				result = this.FindNearestEnemy(IcRole_TargetingSystem.eNearestEnemyCriterion.teleport_kill, false);
			}
		}
		return result;
	}

	public IcRole GetTarget(int iTypeId, IcRole_TargetingSystem.eNearestEnemyCriterion criterion = IcRole_TargetingSystem.eNearestEnemyCriterion.angle_distance)
	{
		if (this.m_owner.GetSensoryMem() == null)
		{
			return null;
		}
		IcRole maxThreatEnemy = this.m_owner.GetSensoryMem().GetMaxThreatEnemy();
		// The top-threat role is used only if it has the requested type id and can be attacked.
		// Otherwise the recently sensed list is scored, and only angle_distance and distance_only
		// score candidates here, so teleport_kill returns null past this point.
		if (maxThreatEnemy != null && maxThreatEnemy.GetTypeId() == iTypeId && maxThreatEnemy.CanAttackBy(this.m_owner, false))
		{
			return maxThreatEnemy;
		}
		float num = 3.40282347E+38f;
		IcRole result = null;
		List<IcRole> listOfRecentlySensedOpponents = this.m_owner.GetSensoryMem().GetListOfRecentlySensedOpponents();
		if (listOfRecentlySensedOpponents != null && listOfRecentlySensedOpponents.Count > 0)
		{
			for (int i = 0; i < listOfRecentlySensedOpponents.Count; i++)
			{
				IcRole icRole = listOfRecentlySensedOpponents[i];
				if (icRole != null)
				{
					if (icRole.GetTypeId() == iTypeId)
					{
						if (icRole.CanAttackBy(this.m_owner, false))
						{
							if (criterion == IcRole_TargetingSystem.eNearestEnemyCriterion.angle_distance)
							{
								if (this.m_owner.IsInsideSightFOVRange(icRole.GetPosition(), icRole.GetBRadius()))
								{
									// The score mixes distance and facing angle in the horizontal
									// plane. Squared XZ distance is mapped against the square of
									// attribute 0x13, and the angle to the forward vector against
									// half of attribute 0x28. The two are then weighted 0.8 and
									// 0.2, and lower is better: mapped values 0.5 and 0.25 give
									// 0.4 + 0.05 = 0.45.
									Vector3 offset = icRole.GetPosition() - this.m_owner.GetPosition();
									offset.y = 0f;
									float num2 = offset.sqrMagnitude;
									float num3 = this.m_owner.GetAttr(0x13);
									num3 *= num3;
									num2 = CUtil.ConvertAndClamp01(num2, 0f, num3);
									float num4 = Vector3.Angle(this.m_owner.GetForward(), offset);
									float num5 = this.m_owner.GetAttr(0x28) / 2f;
									num4 = CUtil.ConvertAndClamp01(num4, 0f, num5);
									num2 = num2 * 0.8f + num4 * 0.2f;
									if (num2 < num)
									{
										num = num2;
										result = icRole;
									}
								}
							}
							else if (criterion == IcRole_TargetingSystem.eNearestEnemyCriterion.distance_only && this.m_owner.IsInsideSightFOVRange(icRole.GetPosition(), icRole.GetBRadius()))
							{
								// This branch uses full 3D squared distance, unlike the XZ
								// distance used in FindNearestEnemy.
								float sqrMagnitude = (this.m_owner.GetPosition() - icRole.GetPosition()).sqrMagnitude;
								if (sqrMagnitude < num)
								{
									num = sqrMagnitude;
									result = icRole;
								}
							}
						}
					}
				}
			}
		}
		return result;
	}

	public IcRole GetAttackTarget()
	{
		IcRole result = null;
		if (this.m_owner.GetSensoryMem() == null)
		{
			return result;
		}
		if (this.m_owner == CGameWorld.FightRole())
		{
			result = this.FindNearestEnemy(IcRole_TargetingSystem.eNearestEnemyCriterion.angle_distance, true);
		}
		else
		{
			result = this.m_owner.GetSensoryMem().GetMaxThreatEnemy();
			if (result == null)
			{
				// The fallback for non-fight-role owners is distance_only, which ignores facing
				// angle.
				result = this.FindNearestEnemy(IcRole_TargetingSystem.eNearestEnemyCriterion.distance_only, false);
			}
		}
		return result;
	}

	public IcRole GetCureTarget(CBaseSkill pSkill = null)
	{
		IcRole result = null;
		if (this.m_owner.GetSensoryMem() == null)
		{
			return result;
		}
		result = this.FindCureTarget(IcRole_TargetingSystem.eFindCriterion.hpRate, pSkill);
		return result;
	}

	/// <summary>
	/// Keeps only attackable, non-collection roles other than the owner and then picks the lowest
	/// score for the criterion; a role outside the sight cone is never returned.
	/// </summary>
	private IcRole FindNearestEnemy(IcRole_TargetingSystem.eNearestEnemyCriterion criterion, bool bPlayerFirst)
	{
		float num = 3.40282347E+38f;
		IcRole result = null;
		List<IcRole> listOfRecentlySensedOpponents = this.m_owner.GetSensoryMem().GetListOfRecentlySensedOpponents();
		if (listOfRecentlySensedOpponents != null && listOfRecentlySensedOpponents.Count > 0)
		{
			for (int i = 0; i < listOfRecentlySensedOpponents.Count; i++)
			{
				IcRole icRole = listOfRecentlySensedOpponents[i];
				if (icRole != null)
				{
					if (icRole != this.m_owner)
					{
						if (icRole.GetPlayerType() != ERoleType.EROLE_COLLECTION)
						{
							if (icRole.CanAttackBy(this.m_owner, false))
							{
								// Owners with EMoveModel_Unable consider only roles already within
								// attack range.
								if (this.m_owner.GetMoveModel() != EMoveModel.EMoveModel_Unable || this.m_owner.IsInAttackRange(icRole, null))
								{
									if (criterion == IcRole_TargetingSystem.eNearestEnemyCriterion.angle_distance)
									{
										if (this.m_owner.IsInsideSightFOVRange(icRole.GetPosition(), icRole.GetBRadius()))
										{
											Vector3 offset = icRole.GetPosition() - this.m_owner.GetPosition();
											offset.y = 0f;
											float num2 = offset.sqrMagnitude;
											float num3 = this.m_owner.GetAttr(0x13);
											num3 *= num3;
											num2 = CUtil.ConvertAndClamp01(num2, 0f, num3);
											float num4 = Vector3.Angle(this.m_owner.GetForward(), offset);
											float num5 = this.m_owner.GetAttr(0x28) / 2f;
											num4 = CUtil.ConvertAndClamp01(num4, 0f, num5);
											num2 = num2 * 0.8f + num4 * 0.2f;
											// The subtractions act as priority tiers: player types
											// lose 1 when bPlayerFirst, healers lose 50 when the
											// owner is a monster, and servant types lose 100. With
											// mapped scores between 0 and 1, a servant outranks
											// any healer and a healer any player.
											if (bPlayerFirst && icRole.IsPlayerType())
											{
												num2 -= 1f;
											}
											if (this.m_owner.IsMonster(true) && icRole.GetFightPosition() == eFightPosition.Healer)
											{
												num2 -= 50f;
											}
											if (icRole.GetPlayerType() == ERoleType.EROLE_SERVANT)
											{
												num2 -= 100f;
											}
											if (num2 < num)
											{
												num = num2;
												result = icRole;
											}
										}
									}
									else if (criterion == IcRole_TargetingSystem.eNearestEnemyCriterion.teleport_kill)
									{
										if (this.m_owner.IsInsideSightFOVRange(icRole.GetPosition(), icRole.GetBRadius()))
										{
											// Without bPlayerFirst the raw squared XZ distance is
											// compared; only with it is the distance mapped and
											// the player bonus applied.
											float num6 = IcMathUtil.SqrMagnitudeXZ(this.m_owner.GetPosition(), icRole.GetPosition());
											if (bPlayerFirst)
											{
												float num7 = this.m_owner.GetAttr(0x13);
												num7 *= num7;
												num6 = CUtil.ConvertAndClamp01(num6, 0f, num7);
												if (icRole.IsPlayerType())
												{
													num6 -= 1f;
												}
											}
											// The first healer in the list ends the search at
											// once, whatever its distance and whatever DPS role
											// was already picked.
											if (icRole.GetFightPosition() == eFightPosition.Healer)
											{
												result = icRole;
												break;
											}
											if (num6 < num)
											{
												// A closer role replaces the current pick unless the
												// pick is DPS and the newcomer is not. For example,
												// with a DPS held at 9, a non-DPS at 4 is skipped
												// but a DPS at 1 replaces it.
												if (icRole.GetFightPosition() == eFightPosition.DPS || result == null || result.GetFightPosition() != eFightPosition.DPS)
												{
													num = num6;
													result = icRole;
												}
											}
										}
									}
									else if (criterion == IcRole_TargetingSystem.eNearestEnemyCriterion.distance_only && this.m_owner.IsInsideSightFOVRange(icRole.GetPosition(), icRole.GetBRadius()))
									{
										float num8 = IcMathUtil.SqrMagnitudeXZ(this.m_owner.GetPosition(), icRole.GetPosition());
										if (bPlayerFirst)
										{
											float num9 = this.m_owner.GetAttr(0x13);
											num9 *= num9;
											num8 = CUtil.ConvertAndClamp01(num8, 0f, num9);
											if (icRole.IsPlayerType())
											{
												num8 -= 1f;
											}
										}
										// Without bPlayerFirst the 50 comes off a raw squared
										// distance, so a healer wins only while it is less than 50
										// square units farther than the best other role.
										if (this.m_owner.IsMonster(true) && icRole.GetFightPosition() == eFightPosition.Healer)
										{
											num8 -= 50f;
										}
										if (num8 < num)
										{
											num = num8;
											result = icRole;
										}
									}
								}
							}
						}
					}
				}
			}
		}
		return result;
	}

	private IcRole FindCureTarget(IcRole_TargetingSystem.eFindCriterion criterion, CBaseSkill pSkill = null)
	{
		// A bar of 101 accepts any rate up to 100, while cure-add-hp skills use 86, so only roles
		// below 86 qualify. For example, with the owner at 90 the bar stays 86 and an ally at 70
		// is chosen.
		int num = 101;
		if (pSkill != null && pSkill.IsCureAddHpSkill())
		{
			num = 86;
		}
		int num2 = 1;
		IcRole result = null;
		// When this flag is set, candidates are tested with CanReviveBy instead of CanCureBy. The
		// owner's rate always lowers the bar, but the owner is returned only for a skill that is
		// neither double-edge nor flagged, so others must then rate below the owner.
		bool flag = pSkill != null && pSkill.IsOtherEven(0x2C);
		num2 = this.m_owner.GetHpRate();
		if (num2 < num)
		{
			num = num2;
			if (pSkill == null || (!pSkill.IsDoubleEdge() && !flag))
			{
				result = this.m_owner;
			}
		}
		List<IcRole> listOfRecentlySensedOpponents = this.m_owner.GetSensoryMem().GetListOfRecentlySensedOpponents();
		if (listOfRecentlySensedOpponents != null && listOfRecentlySensedOpponents.Count > 0)
		{
			for (int i = 0; i < listOfRecentlySensedOpponents.Count; i++)
			{
				IcRole icRole = listOfRecentlySensedOpponents[i];
				if (icRole != null)
				{
					if (icRole != this.m_owner)
					{
						bool flag2 = (!flag) ? icRole.CanCureBy(this.m_owner) : icRole.CanReviveBy(this.m_owner);
						if (flag2)
						{
							if (criterion == IcRole_TargetingSystem.eFindCriterion.hpRate)
							{
								if (this.m_owner.IsInsideSightFOVRange(icRole.GetPosition(), icRole.GetBRadius()))
								{
									if (flag)
									{
										// In the revive case the first revivable role inside the
										// sight cone is returned at once, without comparing rates.
										return icRole;
									}
									num2 = icRole.GetHpRate();
									if (num2 < num)
									{
										num = num2;
										result = icRole;
									}
								}
							}
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the lowest-rate role in the sight cone, excluding the owner and collection types,
	/// with no side check. It must rate below both 100 and the owner: with the owner at 40, a role
	/// at 45 is ignored.
	/// </summary>
	public IcRole FindDoubleEdgeTarget(IcRole_TargetingSystem.eFindCriterion criterion)
	{
		int num = 100;
		int num2 = 1;
		IcRole result = null;
		num2 = this.m_owner.GetHpRate();
		if (num2 < num)
		{
			num = num2;
		}
		List<IcRole> listOfRecentlySensedOpponents = this.m_owner.GetSensoryMem().GetListOfRecentlySensedOpponents();
		if (listOfRecentlySensedOpponents != null && listOfRecentlySensedOpponents.Count > 0)
		{
			for (int i = 0; i < listOfRecentlySensedOpponents.Count; i++)
			{
				IcRole icRole = listOfRecentlySensedOpponents[i];
				if (!(icRole == null))
				{
					if (!(icRole == this.m_owner))
					{
						if (icRole.GetPlayerType() != ERoleType.EROLE_COLLECTION)
						{
							if (criterion == IcRole_TargetingSystem.eFindCriterion.hpRate)
							{
								if (this.m_owner.IsInsideSightFOVRange(icRole.GetPosition(), icRole.GetBRadius()))
								{
									num2 = icRole.GetHpRate();
									if (num2 < num)
									{
										num = num2;
										result = icRole;
									}
								}
							}
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Prefers a curable role below a rate of 50, taking the lowest such rate; otherwise takes the
	/// lowest rate of any non-collection role in the sight cone. flag tracks whether the current
	/// pick is curable.
	/// </summary>
	public IcRole FindDoubleEdgeTarget()
	{
		int num = 101;
		int num2 = 1;
		IcRole result = null;
		bool flag = false;
		List<IcRole> listOfRecentlySensedOpponents = this.m_owner.GetSensoryMem().GetListOfRecentlySensedOpponents();
		if (listOfRecentlySensedOpponents != null && listOfRecentlySensedOpponents.Count > 0)
		{
			for (int i = 0; i < listOfRecentlySensedOpponents.Count; i++)
			{
				IcRole icRole = listOfRecentlySensedOpponents[i];
				if (icRole != null)
				{
					if (icRole != this.m_owner)
					{
						if (icRole.GetPlayerType() != ERoleType.EROLE_COLLECTION)
						{
							if (this.m_owner.IsInsideSightFOVRange(icRole.GetPosition(), icRole.GetBRadius()))
							{
								num2 = icRole.GetHpRate();
								bool flag2 = icRole.CanCureBy(this.m_owner);
								if (flag2 && num2 < 50)
								{
									// For example, a non-curable role at 30 is picked first, then
									// a curable role at 45 replaces it because the held pick is
									// not curable.
									if (result == null || !flag || result.GetHpRate() > num2)
									{
										num = num2;
										result = icRole;
										flag = true;
									}
								}
								else if (num2 < num)
								{
									// A lower-rate candidate replaces the pick if it is curable,
									// if the pick is not curable, or if the pick rates 50 or more,
									// so a curable pick below 50 is never displaced from this
									// branch.
									if (flag2 || !flag || num >= 50)
									{
										num = num2;
										result = icRole;
										flag = flag2;
									}
								}
							}
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// A null callback returns without searching. Unlike GetAttackTarget, the fight role goes
	/// straight to the path-based search, and other owners use it only when no threat target
	/// exists.
	/// </summary>
	public void GetAttackTargetAsync(IcRole_TargetingSystem.OnTargetFound callback)
	{
		if (callback == null)
		{
			return;
		}
		this.m_targetFoundCB = callback;
		if (this.m_owner.GetSensoryMem() == null)
		{
			this.m_targetFoundCB(null);
			return;
		}
		if (this.m_owner == CGameWorld.FightRole())
		{
			this.FindNearestEnemyByPath();
		}
		else
		{
			IcRole maxThreatEnemy = this.m_owner.GetSensoryMem().GetMaxThreatEnemy();
			if (maxThreatEnemy == null)
			{
				this.FindNearestEnemyByPath();
			}
			else
			{
				this.m_targetFoundCB(maxThreatEnemy);
			}
		}
	}

	private void FindNearestEnemyByPath()
	{
		bool flag = false;
		// Sensed roles are tried first, and the whole scene list is searched only when none of
		// them is attackable. If that also yields nothing, the callback receives null.
		this.m_sensedRoles = this.m_owner.GetSensoryMem().GetListOfRecentlySensedOpponents();
		flag = this.StartSearch(this.m_sensedRoles, false);
		if (!flag)
		{
			this.m_sensedRoles = CGameWorld.GetRoleManager().GetSceneRole(false);
			flag = this.StartSearch(this.m_sensedRoles, false);
		}
		if (!flag)
		{
			this.m_targetFoundCB(null);
		}
	}

	private bool StartSearch(List<IcRole> roles, bool collectIncluded = true)
	{
		// Returns true once any candidate exists, whether the answer is given now or left to the
		// path search, and false only when the filtered list is empty. With collectIncluded false,
		// collection-type roles are dropped.
		if (roles != null && roles.Count > 0)
		{
			this.m_dijTargetsRoles.Clear();
			for (int i = 0; i < roles.Count; i++)
			{
				IcRole icRole = roles[i];
				if (icRole != null)
				{
					if (icRole.CanAttackBy(this.m_owner, false))
					{
						if (!collectIncluded)
						{
							if (icRole.GetPlayerType() == ERoleType.EROLE_COLLECTION)
							{
								continue;
							}
						}
						this.m_dijTargetsRoles.Add(icRole);
					}
				}
			}
			// A single candidate needs no path search and is reported immediately.
			if (this.m_dijTargetsRoles.Count == 1)
			{
				this.m_targetFoundCB(this.m_dijTargetsRoles[0]);
				return true;
			}
			if (this.m_dijTargetsRoles.Count > 1)
			{
				// If SearchNearestRole returns false the first candidate is reported directly;
				// otherwise OnDijPathComplete delivers the result later.
				if (!this.m_owner.SearchNearestRole(this.m_dijTargetsRoles, new IcAstarPath.OnPathComplete(this.OnDijPathComplete)))
				{
					this.m_targetFoundCB(this.m_dijTargetsRoles[0]);
				}
				return true;
			}
		}
		return false;
	}

	private void CalcPathTarget(Vector3 targetPos)
	{
		float num = 3.40282347E+38f;
		IcRole icRole = null;
		if (this.m_sensedRoles != null && this.m_sensedRoles.Count > 0)
		{
			using (List<IcRole>.Enumerator enumerator = this.m_sensedRoles.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					IcRole icRole2 = enumerator.Current;
					float sqrMagnitude = (icRole2.GetPosition() - targetPos).sqrMagnitude;
					if (sqrMagnitude < num)
					{
						icRole = icRole2;
						num = sqrMagnitude;
					}
				}
			}
		}
		this.m_targetFoundCB(icRole);
	}

	private void OnDijPathComplete(bool bFailed, List<Vector2> originalPath, List<Vector2> smoothPath, stDijPathTarget target)
	{
		// A failed search is only logged. A non-null target is still reported, and null otherwise,
		// so the callback runs exactly once here.
		if (bFailed)
		{
			IcLog.LogWarning("FindNearestEnemyByPath failed. ", null);
		}
		if (target != null)
		{
			this.m_targetFoundCB(target.role);
		}
		else
		{
			this.m_targetFoundCB(null);
		}
	}

	public delegate void OnTargetFound(IcRole role);

	/// <summary>
	/// distance_only ranks by distance, angle_distance also weighs facing angle, and teleport_kill
	/// favours healers and then DPS roles in FindNearestEnemy.
	/// </summary>
	public enum eNearestEnemyCriterion
	{
		distance_only,
		angle_distance,
		teleport_kill
	}

	public enum eFindCriterion
	{
		hpRate
	}
}
