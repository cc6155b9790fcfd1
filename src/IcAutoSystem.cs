/*
 * Keeps one AutoData record for each role under automatic fight control, held in a linked list and
 * matched by role id. Start replaces any existing record and marks it needSet; the next Update
 * call then runs Set, which saves the role's AI-control flag and switches AI control on. Stop
 * restores that flag, removes the record, and turns off movement and auto fight. Outside main-city
 * maps and dramas, Update also tracks a "current servant" and hands control to another fight
 * servant when its HP rate falls to 20 or below. Pause mirrors its value into the app's
 * m_updateRoleAI flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoData
{
    public IcRole role;
    public int sightRange;
    public bool updateAI;
    public float fov;
    public int sightAngle;
    public bool losCheck;
    public bool isMoving;
    public Vector3 moveTarget;
    public float moveThreshold;
    /// <summary>
    /// While this is true, Set has not run yet, so Restore skips the record and leaves the role's
    /// AI flag untouched.
    /// </summary>
    public bool needSet = false;
}

public class IcAutoSystem
{
    /// <summary>
    /// Each role id has at most one record, because Start always calls Stop first.
    /// </summary>
    LinkedList<AutoData> m_data = new LinkedList<AutoData>();
    IcRole curServant;
    /// <summary>
    /// Index of curServant among the main player's fight servants, or -1 when there is none;
    /// GetServant starts its search from here.
    /// </summary>
    private int curServantIndex = -1;
	bool mPause = false;

    /// <summary>
    /// Does a linear search by m_iId, so a different IcRole object with the same id finds the same
    /// record.
    /// </summary>
    public AutoData GetData(IcRole role)
    {
        if (role == null || m_data.Count == 0)
        {
            return null;
        }
        for (LinkedListNode<AutoData> node = m_data.First; node != null; node = node.Next)
        {
            AutoData data = node.Value;
            if (data != null && data.role != null && data.role.m_iId == role.m_iId)
            {
                return data;
            }
        }
        return null;
    }

    public bool IsEmpty()
    {
        return m_data.Count == 0;
    }

    public bool Start(IcRole role)
    {
        Stop(role);
        AutoData pdata = new AutoData();
        pdata.role = role;
        pdata.needSet = true;
        m_data.AddLast(pdata);
        return true;
    }

    /// <summary>
    /// A role with no record is ignored. Restore runs before Remove because it reads the saved flag
    /// from the record.
    /// </summary>
    public void Stop(IcRole role)
    {
        AutoData pdata = GetData(role);
        if (pdata != null)
        {
            Restore(pdata);
            m_data.Remove(pdata);
            if (role == curServant)
            {
                curServant = null;
                curServantIndex = -1;
            }
            role.StopMove();

            role.SetAutoFight(false);
        }
    }
	
	public bool Pause
	{
		get
		{
			return mPause;
		}
		// Writes m_updateRoleAI only when the value actually changes: pausing sets it false and
		// resuming sets it true.
		set
		{
			if(mPause != value)
			{
                CGameWorld.GetApp().m_updateRoleAI = !value;
				mPause = value;
			}
		}
	}

    public void StopAll()
    {
        // Stops the current servant first and clears it, so SetCurrentServant does not leave a
        // stale reference.
        SetCurrentServant(null);
        for (LinkedListNode<AutoData> node = m_data.First, next = null; node != null; node = next)
        {
            // The next node is taken before Stop, because Stop removes the current node from the
            // list.
            next = node.Next;
            AutoData data = node.Value;
            if (data != null)
            {
                Stop(data.role);
            }
        }
        m_data.Clear();
    }

    /// <summary>
    /// Saves whether the role was AI-controlled before auto fight, so that Restore can put the flag
    /// back, then forces AI control on.
    /// </summary>
    void Set(AutoData data)
    {
        if (data == null || data.role == null)
        {
            return;
        }
        IcRole role = data.role;
        data.updateAI = role.IsControlledByAI();
        IcRole_SensoryMemory sensoryMem = role.GetSensoryMem();
        data.isMoving = false;
        data.moveTarget = Vector3.zero;
        data.moveThreshold = 25;

        role.SetControlledByAI(true);

        IcServant servant = role as IcServant;
        if (servant != null)
        {
            servant.SortActiveSkill();
        }
    }

    void Restore(AutoData data)
    {
        if (data == null || data.needSet == true)
        {
            return;
        }
        IcRole role = data.role;
        if (role == null)
        {
            return;
        }
        role.SetControlledByAI(data.updateAI);
    }

    /// <summary>
    /// Auto fight is refused on random maps, and a localized notice is queued for the player.
    /// </summary>
    bool AutoStatusCheck()
    {
        CBaseMap map = CGameWorld.GetMap();
        if (map != null && map.IsRandomMap())
        {
            IcMessageQueue.PushMessage(Language.Get("NoAutoFightRandom"));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Does nothing while paused, with no records, with no map, or on a main-city map. During a
    /// drama, role AI updates are switched off for the frame. Servant switching runs only on
    /// non-client-dungeon maps or random maps. Each live record still marked needSet then gets Set
    /// applied exactly once.
    /// </summary>
    public void Update()
    {
        if (m_data.Count > 0 && !Pause)
        {           
            CBaseMap map = CGameWorld.GetMap();
            if (map == null || map.IsMainCityMap())
            {
                return;
            }

            CGameWorld.GetApp().m_updateRoleAI = true;			
            if (CGameWorld.GetApp().IsDrama())
            {
                CGameWorld.GetApp().m_updateRoleAI = false;
                return;
            }
            CGameWorld.GetApp().m_updateRoleAI = true;
            if (!map.IsClientDungeonMap() || map.IsRandomMap())
            {
                UpdateCurrentServant();
            }
            for (LinkedListNode<AutoData> node = m_data.First; node != null; node = node.Next)
            {
                AutoData data = node.Value;
                if (data != null)
                {
                    IcRole role = data.role;
                    if (role == null || !role.IsExist())
                    {
                        continue;
                    }
                    if (data.needSet == true)
                    {
                        Set(data);
                        data.needSet = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A null argument stops the current servant and returns false. Otherwise the role must be one
    /// of the main player's fight servants. The old current servant is then stopped, the new one is
    /// started, and its index is stored when it is non-negative. With sendMsg, the fight UI's
    /// button at that index is triggered.
    /// </summary>
    public bool SetCurrentServant(IcRole servant, bool sendMsg = false)
    {
        if (servant == null)
        {
            Stop(curServant);
            return false;
        }
        if (!AutoStatusCheck())
        {
            return false;
        }
        IcPlayer pMainPlayer = CGameWorld.MainRole();
        if (pMainPlayer != null)
        {
            int findIndex = -1;
            bool found = pMainPlayer.GetFightServantIndex(servant, out findIndex);
            if (found == true)
            {
                Stop(curServant);
                Start(servant);
                curServant = servant;
                if(findIndex >= 0)
                {
                    curServantIndex = findIndex;
                    if(sendMsg == true)
                    {
                        IcFightUIMessage pFightMessage = IcCommonUIManager.Instance.FightUIMessageManage;
                        if(pFightMessage != null)
                        {
                            pFightMessage.TriggerServantButton(curServantIndex);
                        }
                    }

                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Walks the fight servants as a ring that starts after searchBegin and never tests searchBegin
    /// itself. With 4 servants and searchBegin 2, it tries 3, 0, 1. Indexes the fight UI reports as
    /// clickable are skipped. The first pass wants an HP rate above 20; the second pass, run only
    /// when the fight role is missing or dead, accepts any living servant. An invalid start or an
    /// empty list returns the fight role.
    /// </summary>
    IcRole GetServant(int searchBegin)
    {
        IcPlayer mainRole = CGameWorld.MainRole();
        if (mainRole == null)
        {
            return null;
        }
        IcRole curRole = CGameWorld.FightRole();
        int servantCount = mainRole.GetFightServantCount();
        if (servantCount < 1 || searchBegin < 0 || searchBegin >= servantCount)
        {
            return curRole;
        }
        IcFightUIMessage pFightMessage = IcCommonUIManager.Instance.FightUIMessageManage;
        for (int i = 1; i < servantCount; i++)
        {
            int curIndex = (searchBegin + i) % servantCount;
            if (  pFightMessage != null && pFightMessage.CanClickServant(curIndex) == true)
            {
                continue;
            }

            IcRole servant = mainRole.m_fightServants[curIndex];
            if (servant != null && servant.GetHpRate() > 20)
            {
                return servant;
            }
        }
        if (curRole == null || !curRole.IsAlive())
        {
            for (int i = 1; i < servantCount; i++)
            {
                int curIndex = (searchBegin + i) % servantCount;
                if (pFightMessage != null && pFightMessage.CanClickServant(curIndex) == true)
                {
                    continue;
                }

                IcRole servant = mainRole.GetFightServant(curIndex);
                if (servant != null && servant.IsAlive())
                {
                    return servant;
                }
            }
        }
        return curRole;
    }

    /// <summary>
    /// A dead fight role is made the current servant if it is not one already. A current servant at
    /// an HP rate of 20 or below is replaced by GetServant's pick from curServantIndex. The method
    /// always returns null.
    /// </summary>
    IcRole UpdateCurrentServant()
    {
        IcRole curRole = CGameWorld.FightRole();
        if (curRole != null && !curRole.IsAlive())
        {
            if (curServant != curRole)
            {
                SetCurrentServant(curRole);
            }
            return null;
        }
        if(curServant != null && curServant.GetHpRate() <= 20)
        {
            // 添加判断，如果召唤兽未出生，那么也走战斗队伍的过程。（主要是为了方便测试）
            if (!curServant.IsAlive() && CGameWorld.MainRole() != null && CGameWorld.MainRole().IsBornServant(curServant))
            {
                return null;
            }

            IcRole servant = GetServant(curServantIndex);
            if (servant != null && servant != curServant)
            {
                SetCurrentServant(servant);
            }
        }
        return null;
    }

    /// <summary>
    /// Debug keys: Left Alt with 4 toggles auto fight for the fight role, and Space loads the map's
    /// next wave.
    /// </summary>
    void TestAutoFight()
    {
        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyUp(KeyCode.Alpha4))
        {
            IcRole role = CGameWorld.FightRole();
            if (role != null)
            {
                if (GetData(role) != null)
                {
                    SetCurrentServant(null);
                }
                else
                {
                    SetCurrentServant(role);
                }
            }
        }
        else if (Input.GetKeyUp(KeyCode.Space))
        {
            CGameWorld.GetMap().LoadWave(CGameWorld.GetMap().currentWave + 1);
        }
    }
}
