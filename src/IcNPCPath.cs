/*
 * Data holders for NPC paths. A path list holds paths, and each path has an id, map id, drawing
 * color and ordered nodes. A node carries a type, a position and parameters for chat, script,
 * scene, task, wait and server fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcNPCPath
{
    public int pathId;
    public int mapId;
    /// <summary>
    /// Starts as an empty list, while IcNPCPathList.paths starts null.
    /// </summary>
    public List<IcNPCPathNode> nodes = new List<IcNPCPathNode>();
    public Color pathColor = Color.blue;
}


public class IcNPCPathNode
{
    const int SERVER_NODETYPE_MAX = 99;

    public eNPCPathNodeType nodeType;
    public Vector3 position;
    public bool sayByNpcType;
    public int npcTypeId;
    public int chatSeqId;
    public int scriptId;
    public int sceneId;
    public int sceneX;
    public int sceneY;
    public int taskCount;
    public int waitMilliSecond;
    public int serverX;
    public int serverY;
    public int serverValue;
    public int serverScript;
}

public class IcNPCPathList
{
    public List<IcNPCPath> paths;
}
