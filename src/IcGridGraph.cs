using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The walk grid of a map. Cell (x, z) is the square of side nodeSize whose corner is
/// origin + (x, 0, z) * nodeSize, so with the default origin and size a cell is one server
/// coordinate. Each cell keeps CGridTag block bits; a cell without any bit is walkable.
/// </summary>
public class IcGridGraph
{
    private Vector3 m_origin;
    private float m_nodeSize;
    private int m_width;
    private int m_depth;
    private uint[] m_tags;

    public IcGridGraph(Vector3 origin, int width, int depth, float nodeSize)
    {
        m_origin = origin;
        m_width = Mathf.Max(1, width);
        m_depth = Mathf.Max(1, depth);
        m_nodeSize = nodeSize > 0 ? nodeSize : 1f;
        m_tags = new uint[m_width * m_depth];
    }

    public int width
    {
        get { return m_width; }
    }

    public int depth
    {
        get { return m_depth; }
    }

    public float nodeSize
    {
        get { return m_nodeSize; }
    }

    public Vector3 origin
    {
        get { return m_origin; }
    }

    public bool IsInside(int x, int z)
    {
        return x >= 0 && z >= 0 && x < m_width && z < m_depth;
    }

    /// <summary>
    /// Inside the grid and carrying no block bit.
    /// </summary>
    public bool IsWalkable(int x, int z)
    {
        return IsInside(x, z) && m_tags[z * m_width + x] == 0;
    }

    public void WorldToCell(Vector3 worldPos, out int x, out int z)
    {
        x = Mathf.FloorToInt((worldPos.x - m_origin.x) / m_nodeSize);
        z = Mathf.FloorToInt((worldPos.z - m_origin.z) / m_nodeSize);
    }

    /// <summary>
    /// The centre of the cell, at the height of the grid origin.
    /// </summary>
    public Vector3 CellToWorld(int x, int z)
    {
        return new Vector3(m_origin.x + (x + 0.5f) * m_nodeSize, m_origin.y, m_origin.z + (z + 0.5f) * m_nodeSize);
    }

    public bool IsWalkable(Vector3 worldPos)
    {
        int x, z;
        WorldToCell(worldPos, out x, out z);
        return IsWalkable(x, z);
    }

    /// <summary>
    /// Marks with tag every cell whose centre lies inside the collider: inside its box for a box
    /// collider (tested in the collider's local space through worldToLocal), inside its bounds
    /// otherwise.
    /// </summary>
    public void AddDynamicBlock(uint tag, Collider collider, Matrix4x4 worldToLocal)
    {
        if (collider == null)
        {
            return;
        }

        Bounds bounds = collider.bounds;
        BoxCollider box = collider as BoxCollider;
        int x0, z0, x1, z1;
        WorldToCell(bounds.min, out x0, out z0);
        WorldToCell(bounds.max, out x1, out z1);
        for (int z = Mathf.Max(0, z0); z <= Mathf.Min(m_depth - 1, z1); z++)
        {
            for (int x = Mathf.Max(0, x0); x <= Mathf.Min(m_width - 1, x1); x++)
            {
                Vector3 center = CellToWorld(x, z);
                center.y = bounds.center.y;
                if (box != null)
                {
                    Vector3 local = worldToLocal.MultiplyPoint3x4(center) - box.center;
                    Vector3 half = box.size * 0.5f;
                    if (Mathf.Abs(local.x) > half.x || Mathf.Abs(local.z) > half.z)
                    {
                        continue;
                    }
                }
                else if (center.x < bounds.min.x || center.x > bounds.max.x || center.z < bounds.min.z || center.z > bounds.max.z)
                {
                    continue;
                }
                m_tags[z * m_width + x] |= tag;
            }
        }
    }

    /// <summary>
    /// Takes the tag bit off every cell under bounds.
    /// </summary>
    public void ClearDynamicBlock(uint tag, Bounds bounds)
    {
        int x0, z0, x1, z1;
        WorldToCell(bounds.min, out x0, out z0);
        WorldToCell(bounds.max, out x1, out z1);
        for (int z = Mathf.Max(0, z0); z <= Mathf.Min(m_depth - 1, z1); z++)
        {
            for (int x = Mathf.Max(0, x0); x <= Mathf.Min(m_width - 1, x1); x++)
            {
                m_tags[z * m_width + x] &= ~tag;
            }
        }
    }

    /// <summary>
    /// Where a step of distance along dir from position ends: straight on when walkable, else
    /// sliding along the blocked side on whichever axis is free, else staying put.
    /// </summary>
    public Vector3 CalcSlideColliderTarget(Vector3 position, Vector3 dir, float distance)
    {
        dir.y = 0;
        Vector3 step = dir.normalized * distance;
        Vector3 target = position + step;
        if (IsWalkable(target))
        {
            return target;
        }

        Vector3 slideX = position + new Vector3(step.x, 0, 0);
        Vector3 slideZ = position + new Vector3(0, 0, step.z);
        bool bX = Mathf.Abs(step.x) > 0.0001f && IsWalkable(slideX);
        bool bZ = Mathf.Abs(step.z) > 0.0001f && IsWalkable(slideZ);
        if (bX && (!bZ || Mathf.Abs(step.x) >= Mathf.Abs(step.z)))
        {
            return slideX;
        }
        if (bZ)
        {
            return slideZ;
        }
        return position;
    }

    /// <summary>
    /// True when every cell on the straight line between the two cells is walkable.
    /// </summary>
    public bool LineOfSightTestFotSensory(int x0, int z0, int x1, int z1)
    {
        foreach (Vector2 cell in LineCells(x0, z0, x1, z1))
        {
            if (!IsWalkable((int)cell.x, (int)cell.y))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The cells a straight line from (x0, z0) to (x1, z1) passes, both ends included.
    /// </summary>
    public static List<Vector2> LineCells(int x0, int z0, int x1, int z1)
    {
        List<Vector2> cells = new List<Vector2>();
        int dx = Mathf.Abs(x1 - x0);
        int dz = Mathf.Abs(z1 - z0);
        int sx = x0 < x1 ? 1 : -1;
        int sz = z0 < z1 ? 1 : -1;
        int err = dx - dz;
        int x = x0;
        int z = z0;
        while (true)
        {
            cells.Add(new Vector2(x, z));
            if (x == x1 && z == z1)
            {
                break;
            }
            int e2 = 2 * err;
            if (e2 > -dz)
            {
                err -= dz;
                x += sx;
            }
            if (e2 < dx)
            {
                err += dx;
                z += sz;
            }
        }
        return cells;
    }

    /// <summary>
    /// The walkable cell nearest to (x, z) within radius cells, searched ring by ring.
    /// </summary>
    public bool FindNearestWalkable(int x, int z, int radius, out int outX, out int outZ)
    {
        for (int r = 0; r <= radius; r++)
        {
            for (int dz = -r; dz <= r; dz++)
            {
                for (int dx = -r; dx <= r; dx++)
                {
                    if (Mathf.Max(Mathf.Abs(dx), Mathf.Abs(dz)) != r)
                    {
                        continue;
                    }
                    if (IsWalkable(x + dx, z + dz))
                    {
                        outX = x + dx;
                        outZ = z + dz;
                        return true;
                    }
                }
            }
        }
        outX = x;
        outZ = z;
        return false;
    }
}
