/*
 * Decides which scene roles are shown, by role kind and a player cap, and records the shown ones
 * per kind. Initialize creates the single instance that instance returns. PerformFilter clears the
 * records, sorts scene roles by distance from the fighting role and runs FilterRole on each, so
 * the nearest players fill the cap first. FilterRole enables or disables each role and updates its
 * record, IsRoleVisible reads those records, and Remove or OnSceneDestroy drop entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色屏蔽管理类
/// </summary>
public class IcSurroundProcessor
{
	#region 角色屏蔽过滤器
	/// <summary>
	/// Bits of filterMask; a set bit hides every role of that kind.
	/// </summary>
	public const int FilterNpc = 1 << 0;
	public const int FilterPlayer = 1 << 1;
	public const int FilterMonster = 1 << 2;
	#endregion

	private static IcSurroundProcessor mInstance = null;

	/// <summary>
	/// NPC and monster records are keyed by m_iHandleId, player records by m_iDataId.
	/// </summary>
	private Dictionary<long, IcRole> m_visibleNPC = new Dictionary<long, IcRole>();
	private Dictionary<long, IcRole> m_visibleMonster = new Dictionary<long, IcRole>();
	private Dictionary<long, IcRole> m_visiblePlayer = new Dictionary<long, IcRole>();

	public static IcSurroundProcessor instance
	{
		get { return mInstance; }
	}

	/// <summary>
	/// Maximum number of players FilterRole shows; zero hides every player it reaches.
	/// </summary>
	public uint playerCount { get; set; }

	/// <summary>
	///角色屏蔽过滤器
	/// </summary>
	public int filterMask { get; set; }

	public static void Initialize()
	{
		// Each call replaces the instance with one that has empty records, a zero mask and a zero
		// cap.
		mInstance = new IcSurroundProcessor();
	}

	public void Clear()
	{
        m_visibleMonster.Clear();
        m_visibleNPC.Clear();
		m_visiblePlayer.Clear();
	}

	public void PerformFilter()
	{
		Clear();
        List<IcRole> roles = CGameWorld.GetRoleManager().GetSceneRole(true);
        if (roles != null && roles.Count > 0)
        {
			IcRole fightRole = CGameWorld.FightRole();
            if (fightRole != null)
            {
				Vector3 pt = fightRole.GetPosition();
				// Nearest first on the XZ plane, so the player cap keeps the closest players. The
				// comparer returns 0 for equal distances.
				roles.Sort (
                    (IcRole left, IcRole right) =>
                    {
						float dl = IcMathUtil.SqrMagnitudeXZ(left.GetPosition(), pt);
						float dr = IcMathUtil.SqrMagnitudeXZ(right.GetPosition(), pt);
						if (dl > dr) return 1;
						else if (dl < dr) return -1;
						else return 0;
					}
                );
            }
			for (int i = 0; i < roles.Count; i++)
            {
                IcRole role = roles[i];
                FilterRole(role);
            }
        }
	}

    /// <summary>
    /// 判断一个人物是不是可以显示
    /// </summary>
    public void FilterRole(IcRole pRole)
    {
        // The main role is never filtered or recorded.
        if (pRole == null || pRole == CGameWorld.MainRole())
        {
            return;
        }
        // Kinds are tested in the order NPC, monster, player, so a role that IsMonster accepts is
        // handled as a monster unless its type is NPC.
        if(pRole.GetPlayerType()== ERoleType.EROLE_NPC)
        {
            if (CUtil.IsBitSet(filterMask, FilterNpc))
            {
                pRole.Disable();
                m_visibleNPC.Remove(pRole.m_iHandleId);
            }
            else
            {
                // The key check keeps a repeated FilterRole call from throwing on Dictionary.Add.
                if(!m_visibleNPC.ContainsKey(pRole.m_iHandleId))
                {
                    m_visibleNPC.Add(pRole.m_iHandleId, pRole);
                }
                pRole.Enable();
            }
        }
        else if(pRole.IsMonster())
        {
            if (CUtil.IsBitSet(filterMask, FilterMonster))
            {
                pRole.Disable();
                m_visibleMonster.Remove(pRole.m_iHandleId);
            }
            else
            {
                if(!m_visibleMonster.ContainsKey(pRole.m_iHandleId))
                {
                    m_visibleMonster.Add(pRole.m_iHandleId, pRole);
                }
                pRole.Enable();
            }
        }
        else if(pRole.GetPlayerType()== ERoleType.EROLE_PLAYER)
        {
            // The fighting role is left unchanged and unrecorded.
            if (pRole != CGameWorld.FightRole())
            {
                bool isShow = false;
                // Players are only enabled when online and the player filter bit is clear; otherwise
                // nothing here changes them.
                if (CGameWorld.IsGameOnline() && !CUtil.IsBitSet(filterMask, FilterPlayer))
                {
                    // Example with playerCount 2 and players sorted A, B, C: A and B are recorded
                    // and enabled, and C is disabled. A player already recorded keeps its state
                    // even when the cap is full.
                    if (m_visiblePlayer.Count >= playerCount)
                    {
                        // 人物数量的过滤,如果在屏幕范围内已经超过允许显示的数量，那就彻底隐藏掉其他角色
                        if (!m_visiblePlayer.ContainsKey(pRole.m_iDataId))
                        {
                            pRole.Disable();
                        }
                    }
                    else
                    {
                        isShow = true;
                    }
                }
                if (isShow)
                {
                    if (!m_visiblePlayer.ContainsKey(pRole.m_iDataId))
                    {
                        m_visiblePlayer.Add(pRole.m_iDataId, pRole);
                    }
                    pRole.Enable();
                }
            }
        }
    }

    /// <summary>
    /// 人物是否可是
    /// </summary>    
    public bool IsRoleVisible(IcRole pRole)
    {
        if (pRole == null)
        {
            return false;
        }
        if (pRole.GetPlayerType() == ERoleType.EROLE_NPC)
        {
            return m_visibleNPC.ContainsKey(pRole.m_iHandleId);
        }
        else if (pRole.GetPlayerType() == ERoleType.EROLE_PLAYER)
        {
            // Players count as visible only while the game is online, even if recorded.
            return CGameWorld.IsGameOnline() && m_visiblePlayer.ContainsKey(pRole.m_iDataId);
        }
        else if (pRole.IsMonster())
        {
            return m_visibleMonster.ContainsKey(pRole.m_iHandleId);
        }
        return false;
	}

    public void Remove(IcRole pRole)
    {
        if (pRole == null)
        {
            return;
        }
        if (pRole.GetPlayerType() == ERoleType.EROLE_NPC)
        {
            m_visibleNPC.Remove(pRole.m_iHandleId);
        }
        else if (pRole.GetPlayerType() == ERoleType.EROLE_PLAYER)
        {
            m_visiblePlayer.Remove(pRole.m_iDataId);
        }
        else if (pRole.IsMonster())
        {
            m_visibleMonster.Remove(pRole.m_iHandleId);
        }
    }

    public void OnSceneDestroy()
    {
        Clear();
    }
}
