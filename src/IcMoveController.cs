using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks a role to a point: along a grid path found by IcAstarPath, or straight. It drives the
/// role's IcSimpleController at the role's speed, turns the role along the way, and calls the
/// path's reach callback on arrival. A walk sent to the server is handed to the role as its
/// server path.
/// </summary>
public class IcMoveController : MonoBehaviour
{
    /// <summary>
    /// A point closer than this counts as reached.
    /// </summary>
    public float minMoveDistance = 0.1f;

    private IcRole m_owner = null;
    private IcAIPath m_aiPath = null;
    private List<Vector3> m_path = new List<Vector3>();
    private int m_pathIndex = 0;
    private bool m_bMoving = false;
    private bool m_bLockRotation = false;
    private int m_pathRequest = 0;

    public IcAIPath aiPath
    {
        get
        {
            if (m_aiPath == null)
            {
                m_aiPath = GetComponent<IcAIPath>();
                if (m_aiPath == null)
                {
                    m_aiPath = gameObject.AddComponent<IcAIPath>();
                }
            }
            return m_aiPath;
        }
    }

    public void SetOwner(IcRole owner)
    {
        m_owner = owner;
    }

    public bool MoveTo(Vector3 worldPos, bool bSendToServer, bool straight)
    {
        return MoveTo(worldPos, bSendToServer, straight, false);
    }

    /// <summary>
    /// Starts walking to worldPos. Without a grid, or when straight, the role walks straight;
    /// else it walks straight until the grid path is found. With bLockRotation the role keeps
    /// its facing.
    /// </summary>
    public bool MoveTo(Vector3 worldPos, bool bSendToServer, bool straight, bool bLockRotation)
    {
        m_bLockRotation = bLockRotation;
        SetPath(new List<Vector3> { worldPos });
        int request = ++m_pathRequest;
        IcGridGraph graph = m_owner != null ? m_owner.GetPathFinder() : null;
        if (bSendToServer && m_owner != null)
        {
            // The walk goes to the server as server cells, stepped by IcRole.LoopServerWalk:
            // straight from here to the point until the grid path is found.
            int fromX, fromZ, toX, toZ;
            CGameWorld.GetSceneManager().GetServerPosition(transform.position, out fromX, out fromZ);
            CGameWorld.GetSceneManager().GetServerPosition(worldPos, out toX, out toZ);
            m_owner.m_bServerMove = true;
            m_owner.SetServerPath(new List<Vector2> { new Vector2(fromX, fromZ), new Vector2(toX, toZ) });
        }
        if (!straight && graph != null)
        {
            Vector3 from = transform.position;
            IcAstarPath.Instance().StartPath(graph, from, worldPos,
                (bool bFailed, List<Vector2> originalPath, List<Vector2> smoothPath, stDijPathTarget target) =>
                {
                    // A later MoveTo replaces this request.
                    if (request != m_pathRequest || bFailed || smoothPath == null || smoothPath.Count == 0)
                    {
                        return;
                    }
                    // The path is grid cells: the first is the one the role stands in, the last holds the point.
                    List<Vector3> points = new List<Vector3>();
                    for (int i = 1; i < smoothPath.Count - 1; i++)
                    {
                        Vector3 point = graph.CellToWorld((int)smoothPath[i].x, (int)smoothPath[i].y);
                        points.Add(new Vector3(point.x, worldPos.y, point.z));
                    }
                    points.Add(worldPos);
                    SetPath(points);
                    if (bSendToServer && m_owner != null && originalPath != null)
                    {
                        m_owner.SetServerPath(originalPath);
                    }
                });
        }
        return true;
    }

    private void SetPath(List<Vector3> points)
    {
        m_path = points;
        m_pathIndex = 0;
        m_bMoving = true;
    }

    /// <summary>
    /// Looks for the nearest of roles along the grid; the callback gets it.
    /// </summary>
    public bool SearchNearestRole(List<IcRole> roles, IcAstarPath.OnPathComplete callback)
    {
        IcGridGraph graph = m_owner != null ? m_owner.GetPathFinder() : null;
        return IcAstarPath.Instance().SearchNearestRole(graph, transform.position, roles, callback);
    }

    public void Stop()
    {
        m_bMoving = false;
        ++m_pathRequest;
        m_path.Clear();
        if (aiPath.controller != null)
        {
            aiPath.controller.Move(Vector3.zero);
        }
    }

    /// <summary>
    /// Stops only a move that keeps the role's facing.
    /// </summary>
    public void StopLockRotationMove()
    {
        if (m_bMoving && m_bLockRotation)
        {
            Stop();
        }
    }

    void Update()
    {
        if (!m_bMoving)
        {
            return;
        }
        Transform trans = m_owner != null ? m_owner.moveTransform : transform;
        if (trans == null)
        {
            return;
        }
        float speed = m_owner != null ? m_owner.GetActualSpeed() : 0f;
        while (m_pathIndex < m_path.Count)
        {
            Vector3 offset = m_path[m_pathIndex] - trans.position;
            offset.y = 0f;
            if (offset.magnitude > Mathf.Max(minMoveDistance, speed * Time.deltaTime))
            {
                Vector3 dir = offset.normalized;
                if (aiPath.controller != null)
                {
                    aiPath.controller.Move(dir * speed);
                }
                else
                {
                    trans.position += dir * speed * Time.deltaTime;
                }
                if (!m_bLockRotation)
                {
                    trans.rotation = Quaternion.LookRotation(dir);
                }
                return;
            }
            ++m_pathIndex;
        }
        Vector3 end = m_path.Count > 0 ? m_path[m_path.Count - 1] : trans.position;
        trans.position = new Vector3(end.x, trans.position.y, end.z);
        Stop();
        if (aiPath.reachCallback != null)
        {
            aiPath.reachCallback();
        }
    }
}
