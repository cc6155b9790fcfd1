using UnityEngine;

/// <summary>
/// The path planner of a walking role: knows which points the role can reach on its map's grid
/// inside the walk area it is held to, and reports when the role reaches its target.
/// </summary>
public class IcAIPath : MonoBehaviour
{
    public delegate void ReachCallback();

    /// <summary>
    /// Called when the role reaches the end of its path.
    /// </summary>
    public ReachCallback reachCallback;

    /// <summary>
    /// The controller that moves the role.
    /// </summary>
    public IcSimpleController controller;

    /// <summary>
    /// The walk area of the map (x/z ground rectangle) the role is held to; an empty rectangle
    /// holds it nowhere.
    /// </summary>
    public Rect constrainArea = new Rect(0, 0, 0, 0);

    /// <summary>
    /// How far (in cells) to look for a reachable point near an unreachable one.
    /// </summary>
    private const int SEARCH_RADIUS = 8;

    private IcRole m_owner = null;

    public void SetOwner(IcRole owner)
    {
        m_owner = owner;
    }

    private IcGridGraph GetGraph()
    {
        if (m_owner == null || m_owner.GetMap() == null)
        {
            return null;
        }
        return m_owner.GetMap().GetGridGraph();
    }

    private bool InArea(Vector3 worldPos)
    {
        if (constrainArea.width <= 0 || constrainArea.height <= 0)
        {
            return true;
        }
        return constrainArea.Contains(new Vector2(worldPos.x, worldPos.z));
    }

    public bool IsPositionReachable(Vector3 worldPos)
    {
        IcGridGraph graph = GetGraph();
        if (graph != null && !graph.IsWalkable(worldPos))
        {
            return false;
        }
        return InArea(worldPos);
    }

    /// <summary>
    /// True when worldPos is reachable; otherwise reachablePos is the nearest reachable point
    /// (worldPos itself when none is found).
    /// </summary>
    public bool CalcPositionReachable(Vector3 worldPos, out Vector3 reachablePos)
    {
        reachablePos = worldPos;
        if (IsPositionReachable(worldPos))
        {
            return true;
        }

        Vector3 pos = worldPos;
        if (constrainArea.width > 0 && constrainArea.height > 0)
        {
            pos.x = Mathf.Clamp(pos.x, constrainArea.xMin, constrainArea.xMax);
            pos.z = Mathf.Clamp(pos.z, constrainArea.yMin, constrainArea.yMax);
        }

        IcGridGraph graph = GetGraph();
        if (graph != null && !graph.IsWalkable(pos))
        {
            int x, z, nx, nz;
            graph.WorldToCell(pos, out x, out z);
            if (!graph.FindNearestWalkable(x, z, SEARCH_RADIUS, out nx, out nz))
            {
                return false;
            }
            Vector3 cell = graph.CellToWorld(nx, nz);
            pos.x = cell.x;
            pos.z = cell.z;
        }
        reachablePos = pos;
        return false;
    }
}
