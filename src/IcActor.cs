using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The actor nodes of a role's model (head, blood, center, missile, ...): the child objects named
/// after each eActorNode, where effects and projectiles attach.
/// </summary>
public class IcActor : MonoBehaviour
{
    private Dictionary<eActorNode, GameObject> m_nodes = new Dictionary<eActorNode, GameObject>();

    public GameObject GetNode(eActorNode eNode)
    {
        GameObject node;
        if (m_nodes.TryGetValue(eNode, out node) && node != null)
        {
            return node;
        }
        return null;
    }

    public Transform GetNodeTrans(eActorNode eNode)
    {
        GameObject node = GetNode(eNode);
        return node != null ? node.transform : null;
    }

    /// <summary>
    /// Finds every node under root again (after the model or its equipment changed).
    /// </summary>
    public bool UpdateNode(GameObject root)
    {
        if (root == null)
        {
            return false;
        }
        foreach (eActorNode eNode in Enum.GetValues(typeof(eActorNode)))
        {
            FindNode(root, eNode);
        }
        return true;
    }

    /// <summary>
    /// Finds one node under root again (e.g. the missile node after a weapon change).
    /// </summary>
    public bool UpdateNode(GameObject root, eActorNode eNode)
    {
        if (root == null)
        {
            return false;
        }
        FindNode(root, eNode);
        return true;
    }

    private void FindNode(GameObject root, eActorNode eNode)
    {
        Transform found = FindChild(root.transform, eNode.ToString());
        if (found != null)
        {
            m_nodes[eNode] = found.gameObject;
        }
        else
        {
            m_nodes.Remove(eNode);
        }
    }

    private static Transform FindChild(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; ++i)
        {
            Transform child = parent.GetChild(i);
            if (string.Compare(child.name, name, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return child;
            }
            Transform found = FindChild(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
