using UnityEngine;

/// <summary>
/// Ground helpers of the current scene.
/// </summary>
public static class IcHeightMapUtil
{
    /// <summary>
    /// The world bounds of the scene's ground (the layers in layerMask): the area the current
    /// map's walk grid covers, or an empty box at the origin when no map is loaded.
    /// </summary>
    public static Bounds GetSceneBounds(int layerMask)
    {
        CBaseMap map = CGameWorld.GetMap();
        IcGridGraph graph = (map != null) ? map.GetGridGraph() : null;
        if (graph == null)
        {
            return new Bounds(Vector3.zero, Vector3.zero);
        }
        Vector3 size = new Vector3(graph.width * graph.nodeSize, 0f, graph.depth * graph.nodeSize);
        return new Bounds(graph.origin + size * 0.5f, size);
    }
}
