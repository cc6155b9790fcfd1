// Stand-in of PoolManager (Path-o-logical Games' object pooling plug-in for Unity).
// Written from the game's calls only: PoolManager.Pools holds the SpawnPool components by name
// (each pool enters itself when it wakes); a pool really instantiates copies of a prefab on Spawn,
// deactivates them on Despawn and hands them out again on the next Spawn of that prefab.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    /// <summary>The pools of the scene, by pool name.</summary>
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    /// <summary>A pool of reusable instances; put on an object of the scene, named by poolName (else the object's name).</summary>
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";

        readonly Dictionary<Transform, List<Transform>> m_despawned = new Dictionary<Transform, List<Transform>>();
        readonly Dictionary<Transform, Transform> m_prefabOf = new Dictionary<Transform, Transform>();
        readonly HashSet<Transform> m_spawned = new HashSet<Transform>();

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
            {
                poolName = gameObject.name;
            }
            PoolManager.Pools[poolName] = this;
        }

        void OnDestroy()
        {
            SpawnPool registered;
            if (PoolManager.Pools.TryGetValue(poolName, out registered) && registered == this)
            {
                PoolManager.Pools.Remove(poolName);
            }
        }

        /// <summary>An active instance of the prefab: a despawned one again, else a new copy under the pool.</summary>
        public Transform Spawn(Transform prefab)
        {
            if (prefab == null)
            {
                return null;
            }
            List<Transform> free;
            if (m_despawned.TryGetValue(prefab, out free))
            {
                while (free.Count > 0)
                {
                    Transform reused = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                    if (reused == null)
                    {
                        m_prefabOf.Remove(reused);
                        continue;
                    }
                    m_spawned.Add(reused);
                    reused.gameObject.SetActive(true);
                    return reused;
                }
            }
            GameObject go = Object.Instantiate(prefab.gameObject) as GameObject;
            if (go == null)
            {
                return null;
            }
            Transform inst = go.transform;
            inst.parent = transform;
            m_prefabOf[inst] = prefab;
            m_spawned.Add(inst);
            go.SetActive(true);
            return inst;
        }

        /// <summary>Puts a spawned instance back: deactivated, under the pool, ready for the next Spawn.</summary>
        public void Despawn(Transform instance)
        {
            if (instance == null || !m_spawned.Remove(instance))
            {
                return;
            }
            instance.gameObject.SetActive(false);
            instance.parent = transform;
            Transform prefab;
            if (m_prefabOf.TryGetValue(instance, out prefab))
            {
                List<Transform> free;
                if (!m_despawned.TryGetValue(prefab, out free))
                {
                    free = new List<Transform>();
                    m_despawned[prefab] = free;
                }
                free.Add(instance);
            }
        }

        /// <summary>Whether the instance came out of this pool and is not despawned.</summary>
        public bool IsSpawned(Transform instance)
        {
            return instance != null && m_spawned.Contains(instance);
        }
    }
}
