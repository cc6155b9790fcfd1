/*
 * Tracks what one role has perceived of the other roles in the scene, plus a threat score per
 * role. Update walks every scene role visible to the owner. It refreshes that role's memory record
 * when it passes the sight-cone test and, if enabled, the line-of-sight test. It also seeds a
 * threat record the first time it sees a role whose attribute 24 differs from the owner's. The
 * query methods compare those records against Time.time. GetMaxThreatEnemy reads the threat table
 * to hand the targeting system its highest-threat attackable role.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcRole_SensoryMemory
{
	private const int DecreaseThreatValuePerLoop = 10;
	private IcRole m_owner;
	private float m_fMemorySpan;
	/// <summary>
	/// Keyed by role id. Update adds an entry for every role it finds visible, even one outside the
	/// sight cone, and so does any query that goes through GetRecord.
	/// </summary>
	private Dictionary<long, IcMemoryRecord> m_records = new Dictionary<long, IcMemoryRecord>();
	/// <summary>
	/// Reused result buffer of GetListOfRecentlySensedOpponents; each call clears and refills it,
	/// so a caller holding the list sees it change.
	/// </summary>
	private List<IcRole> m_opponents = new List<IcRole>();
	private Dictionary<long, IcThreatRecord> m_threatRecords = new Dictionary<long, IcThreatRecord>();
	private List<long> m_threatRemoveCache = new List<long>();
	/// <summary>
	/// When false, Update accepts any role inside the sight cone without a line-of-sight test.
	/// </summary>
	private bool mLosCheck = true;

	public bool losCheck
	{
		get
		{
			return this.mLosCheck;
		}
		set
		{
			this.mLosCheck = value;
		}
	}

	public IcRole_SensoryMemory(IcRole owner, float fMemorySpan)
	{
		this.m_owner = owner;
		this.m_fMemorySpan = fMemorySpan;
		// An owner whose move model is EMoveModel_Unable skips line-of-sight testing, so it senses
		// anything inside its sight cone.
		if (this.m_owner != null && this.m_owner.GetMoveModel() == EMoveModel.EMoveModel_Unable)
		{
			this.losCheck = false;
		}
	}

	public void Clear()
	{
		this.m_opponents.Clear();
		this.m_records.Clear();
		this.m_threatRecords.Clear();
		this.m_threatRemoveCache.Clear();
	}

	public void Update()
	{
		if (this.m_owner == null)
		{
			return;
		}
		List<IcRole> sceneRole = CGameWorld.GetRoleManager().GetSceneRole(true);
		if (sceneRole != null && sceneRole.Count > 0)
		{
			for (int i = 0; i < sceneRole.Count; i++)
			{
				IcRole icRole = sceneRole[i];
				// IsVisible is asked from the owner's side; a role failing it keeps its old record
				// untouched, including a stale bWithinFOV.
				if (icRole != null && icRole != this.m_owner && icRole.IsVisible(this.m_owner))
				{
					// Fetching the record before the cone test means a role seen outside the cone
					// still gets an entry, with fTimeLastSensed left at -1 so it is never listed
					// as recently sensed.
					IcMemoryRecord record = this.GetRecord(icRole.GetId());
					if (this.m_owner.IsInsideSightFOVRange(icRole.GetPosition(), icRole.GetBRadius()))
					{
						if (!this.losCheck || this.IsLOSOkay(this.m_owner, icRole))
						{
							record.fTimeLastSensed = Time.time;
							record.vLastSensedPosition = icRole.GetPosition();
							record.fTimeLastVisible = Time.time;
							// Threat is seeded from the seen role's attribute 0x25 only when
							// attribute 24 differs between the two roles. InitThreatValue keeps
							// any existing score, so seeing the role again never resets
							// accumulated threat.
							if (icRole.GetAttr(24) != this.m_owner.GetAttr(24))
							{
								this.InitThreatValue(icRole.GetId(), icRole.GetAttr(0x25));
							}
							// fTimeBecameVisible is stamped only on the transition into view, so
							// GetTimeOpponentHasBeenVisible measures the current unbroken
							// sighting.
							if (!record.bWithinFOV)
							{
								record.bWithinFOV = true;
								record.fTimeBecameVisible = record.fTimeLastSensed;
							}
						}
						else
						{
							record.bWithinFOV = false;
						}
					}
					else
					{
						record.bWithinFOV = false;
					}
				}
			}
		}
	}

	public bool IsOpponentWithinFOV(int roleId)
	{
		// GetRecord inserts an empty record for an unknown id, so this query adds an entry and
		// returns false for a role never seen.
		IcMemoryRecord record = this.GetRecord(roleId);
		return record != null && record.bWithinFOV;
	}

	public Vector3 GetLastRecordedPositionOfOpponent(int roleId)
	{
		IcMemoryRecord record;
		// TryGetValue avoids creating a record; an unknown id yields a vector with float.MaxValue
		// in every component as a sentinel.
		this.m_records.TryGetValue(roleId, out record);
		if (record != null)
		{
			return record.vLastSensedPosition;
		}
		return new Vector3(3.40282347E+38f, 3.40282347E+38f, 3.40282347E+38f);
	}

	public float GetTimeOpponentHasBeenVisible(int roleId)
	{
		IcMemoryRecord record = this.GetRecord(roleId);
		if (record != null && record.bWithinFOV)
		{
			// Seen continuously since t=12 with Time.time at 15 gives 3 seconds; a role not
			// currently in the cone gives 0.
			return Time.time - record.fTimeBecameVisible;
		}
		return 0f;
	}

	public float GetTimeSinceLastSensed(int roleId)
	{
		IcMemoryRecord record = this.GetRecord(roleId);
		if (record != null && record.bWithinFOV)
		{
			// While the role stays in view, Update restamps fTimeLastSensed on each pass, so this
			// is the time since the latest Update that saw it.
			return Time.time - record.fTimeLastSensed;
		}
		return 0f;
	}

	public float GetTimeOpponentHasBeenOutOfView(int roleId)
	{
		IcMemoryRecord record;
		this.m_records.TryGetValue(roleId, out record);
		if (record != null)
		{
			// fTimeLastVisible starts at 0, so a record that was created but never seen reports
			// the full Time.time; no record at all reports float.MaxValue.
			return Time.time - record.fTimeLastVisible;
		}
		return 3.40282347E+38f;
	}

	public List<IcRole> GetListOfRecentlySensedOpponents()
	{
		this.m_opponents.Clear();
		foreach (KeyValuePair<long, IcMemoryRecord> keyValuePair in this.m_records)
		{
			long key = keyValuePair.Key;
			IcMemoryRecord value = keyValuePair.Value;
			// The > 0 test drops records never sensed (still -1). The span test keeps roles sensed
			// within the last m_fMemorySpan seconds: with a span of 5 and a sighting at t=10, the
			// role is listed at t=15 but not at t=15.1. Sides are not filtered, so callers apply
			// CanAttackBy or CanCureBy.
			if (value != null && value.fTimeLastSensed > 0f)
			{
				if (Time.time - value.fTimeLastSensed <= this.m_fMemorySpan)
				{
					IcRole role = CGameWorld.GetRoleManager().GetRole(key);
					if (role != null)
					{
						this.m_opponents.Add(role);
					}
				}
			}
		}
		return this.m_opponents;
	}

	public IcRole GetMaxThreatEnemy()
	{
		// num starts at 0 and the comparison is strictly greater, so a zero score is never chosen
		// and on a tie the first record enumerated wins.
		int num = 0;
		IcRole result = null;
		foreach (IcThreatRecord icThreatRecord in this.m_threatRecords.Values)
		{
			if (icThreatRecord != null && icThreatRecord.iThreatValue > num)
			{
				IcRole role = CGameWorld.GetRoleManager().GetRole(icThreatRecord.iRoleId);
				if (role != null && role.CanAttackBy(this.m_owner, false) && role.GetPlayerType() != ERoleType.EROLE_COLLECTION)
				{
					// An owner with EMoveModel_Unable skips roles outside its attack range and
					// keeps looking among lower scores.
					if (this.m_owner != null && this.m_owner.GetMoveModel() == EMoveModel.EMoveModel_Unable && !this.m_owner.IsInAttackRange(role, null))
					{
						continue;
					}
					result = role;
					num = icThreatRecord.iThreatValue;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Only the memory record is dropped; a threat record for the same id stays and can still be
	/// returned by GetMaxThreatEnemy.
	/// </summary>
	public void RemoveBotFromMemory(long roleId)
	{
		this.m_records.Remove(roleId);
	}

	/// <summary>
	/// Lookup-or-create, so it never returns null; a new record starts with fTimeLastSensed and
	/// fTimeBecameVisible at -1.
	/// </summary>
	private IcMemoryRecord GetRecord(long roleId)
	{
		IcMemoryRecord icMemoryRecord;
		if (!this.m_records.TryGetValue(roleId, out icMemoryRecord))
		{
			icMemoryRecord = new IcMemoryRecord();
			this.m_records.Add(roleId, icMemoryRecord);
		}
		return icMemoryRecord;
	}

	private bool IsLOSOkay(IcRole src, IcRole dest)
	{
		// A null role on either side counts as blocked sight.
		return !(src == null) && !(dest == null) && src.LineOfSightTestFotSensory(src.GetPosition(), dest.GetPosition());
	}

	private bool IsLOSOkay(Vector3 a, Vector3 b)
	{
		Vector3 vector = b - a;
		float magnitude = vector.magnitude;
		RaycastHit raycastHit;
		bool flag = Physics.Raycast(a, vector.normalized, out raycastHit, magnitude, CUtil.ObstaclesLayer);
		return !flag;
	}

	private void DecreaseThreatValue()
	{
		this.m_threatRemoveCache.Clear();
		foreach (IcThreatRecord icThreatRecord in this.m_threatRecords.Values)
		{
			if (icThreatRecord != null)
			{
				if (icThreatRecord.iThreatValue > 0)
				{
					icThreatRecord.iThreatValue -= 10;
					if (icThreatRecord.iThreatValue <= 0)
					{
						this.m_threatRemoveCache.Add(icThreatRecord.iRoleId);
					}
				}
			}
		}
		if (this.m_threatRemoveCache.Count > 0)
		{
			foreach (int num in this.m_threatRemoveCache)
			{
				this.m_threatRecords.Remove((long)num);
			}
		}
	}

	private void IncreaseThreatValue(long roleId)
	{
		IcThreatRecord threatRecord = this.GetThreatRecord(roleId, 0);
		threatRecord.iThreatValue += 10;
	}

	private void InitThreatValue(long roleId, int initThreatValue)
	{
		// Seeds a score only for a role with no threat record yet; an existing score is left
		// unchanged.
		IcThreatRecord threatRecord = this.GetThreatRecord(roleId, initThreatValue);
	}

	public void AddThreatValue(long roleId, int num)
	{
		// A zero change returns before GetThreatRecord, so no empty threat record is created for
		// it.
		if (num == 0)
		{
			return;
		}
		IcThreatRecord threatRecord = this.GetThreatRecord(roleId, 0);
		threatRecord.iThreatValue += num;
		// Scores never drop below 0: a record at 30 given -50 ends at 0. fThreatChangeTime is
		// restamped on every non-zero change.
		if (threatRecord.iThreatValue < 0)
		{
			threatRecord.iThreatValue = 0;
		}
		threatRecord.fThreatChangeTime = Time.time;
	}

	/// <summary>
	/// A new record starts at initThreatValue with fThreatChangeTime set to now; an existing record
	/// is returned untouched whatever initThreatValue is passed.
	/// </summary>
	private IcThreatRecord GetThreatRecord(long roleId, int initThreatValue = 0)
	{
		IcThreatRecord icThreatRecord;
		if (!this.m_threatRecords.TryGetValue(roleId, out icThreatRecord))
		{
			icThreatRecord = new IcThreatRecord();
			icThreatRecord.iRoleId = roleId;
			icThreatRecord.iThreatValue = initThreatValue;
			icThreatRecord.fThreatChangeTime = Time.time;
			this.m_threatRecords.Add(roleId, icThreatRecord);
		}
		return icThreatRecord;
	}
}
