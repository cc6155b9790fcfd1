using UnityEngine;

/// <summary>
/// Auto-walk of the player to a target point (a task NPC, a task spot), across maps when the
/// target lies on another map: the map is changed first and the walk goes on once the player has
/// entered it (Continue).
/// </summary>
public static class IcNavigationSystem
{
    private static bool s_bNavigating = false;
    private static int s_targetMapId = 0;
    private static int s_targetX = 0;
    private static int s_targetZ = 0;

    /// <summary>
    /// The task NPC walked to (its type id), or 0: its task dialog opens on arrival.
    /// </summary>
    private static int s_targetNpcId = 0;

    public static void Initialize()
    {
        s_bNavigating = false;
        s_targetMapId = 0;
        s_targetX = 0;
        s_targetZ = 0;
        s_targetNpcId = 0;
    }

    public static bool IsInNavgation()
    {
        return s_bNavigating;
    }

    public static void SetTarget(NPCPOSINFO info)
    {
        if (info == null)
        {
            return;
        }
        SetTarget(info.mapId, info.x, info.z);
        s_targetNpcId = info.id;
    }

    /// <summary>
    /// Starts walking to server position (x, z) of map mapId.
    /// </summary>
    public static void SetTarget(int mapId, int x, int z)
    {
        s_targetNpcId = 0;
        s_targetMapId = mapId;
        s_targetX = x;
        s_targetZ = z;
        s_bNavigating = true;

        CBaseMap map = CGameWorld.GetMap();
        if (map != null && map.m_iId == mapId)
        {
            Continue();
            return;
        }

        if (CGameWorld.IsGameOnline())
        {
            CGameWorld.GetSceneManager().ChangeToMapServer(mapId);
        }
        else
        {
            CGameWorld.GetSceneManager().ChangeToMap(mapId, false, true);
        }
    }

    /// <summary>
    /// Resumes the walk once the player stands on the target map.
    /// </summary>
    public static void Continue()
    {
        if (!s_bNavigating)
        {
            return;
        }
        CBaseMap map = CGameWorld.GetMap();
        IcRole role = CGameWorld.FightRole();
        if (map == null || role == null || map.m_iId != s_targetMapId)
        {
            return;
        }
        role.RunTo(GetTargetPosition(), true, false);
    }

    public static void Stop()
    {
        s_bNavigating = false;
    }

    /// <summary>
    /// Ends the walk once the player has arrived.
    /// </summary>
    public static void Update()
    {
        if (!s_bNavigating)
        {
            return;
        }
        CBaseMap map = CGameWorld.GetMap();
        IcRole role = CGameWorld.FightRole();
        if (map == null || role == null || map.m_iId != s_targetMapId)
        {
            return;
        }
        if (role.TargetReached(GetTargetPosition()))
        {
            Stop();
            if (s_targetNpcId > 0 && CGameWorld.GetTaskManager().IsNowTaskNpc(s_targetNpcId))
            {
                // At the NPC: its task dialog opens.
                IcCommonUIManager.Instance.ShowWindow(IcTaskDialogUI.WINDOW_NAME, EWindowOpenType.EWT_None, false);
                if (IcCommonUIManager.Instance.TaskDialogUIManage != null)
                {
                    IcCommonUIManager.Instance.TaskDialogUIManage.SetNpc(s_targetNpcId);
                }
            }
            else if (s_targetNpcId > 0 && CGameWorld.GetUIDataManager().BActivityWorldBoss)
            {
                // At the NPC the world boss activity sent the player to: the world boss window opens.
                CGameWorld.GetUIDataManager().BActivityWorldBoss = false;
                IcCommonUIManager.Instance.ShowWindow(IcActivityWorldBossUI.WINDOW_NAME, EWindowOpenType.EWT_None, false);
            }
        }
    }

    private static Vector3 GetTargetPosition()
    {
        return CGameWorld.GetSceneManager().GetPosition(s_targetX, s_targetZ, eMapHeightType.raycast);
    }
}
