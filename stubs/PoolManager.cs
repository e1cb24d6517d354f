// Stand-in for the object-pooling plug-in (namespace PathologicalGames) through which effects and projectiles are spawned.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPools Pools = new SpawnPools();
    }

    /// <summary>
    /// The pools by name; a pool is made the first time its name is asked for.
    /// </summary>
    public class SpawnPools
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string poolName]
        {
            get
            {
                SpawnPool pool;
                if (!pools.TryGetValue(poolName, out pool))
                {
                    pool = new SpawnPool(poolName);
                    pools.Add(poolName, pool);
                }
                return pool;
            }
        }
    }

    public class SpawnPool
    {
        private class PooledInstance
        {
            public Transform Instance;
            public Transform Prefab;
            public bool Despawned;
            public int Life;                                     // Goes up on every spawn, so an old timed despawn can tell it is stale.
        }

        private readonly string poolName;
        private readonly List<PooledInstance> instances = new List<PooledInstance>();
        private SpawnPoolTimer timer;

        public SpawnPool(string poolName)
        {
            this.poolName = poolName;
        }

        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            return Spawn(prefab.transform, pos, rot, null);
        }

        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            return Spawn(prefab.transform, pos, rot, parent);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            return Spawn(prefab, pos, rot, null);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            // Instances destroyed outside the pool (with their parent or by a scene load) are forgotten.
            instances.RemoveAll(item => item.Instance == null);

            for (int i = 0; i < instances.Count; i++)
            {
                PooledInstance item = instances[i];
                if (item.Despawned && item.Prefab == prefab)
                {
                    // Placed before it is switched on, so its OnEnable sees where it is.
                    item.Instance.SetParent(parent);
                    item.Instance.position = pos;
                    item.Instance.rotation = rot;
                    item.Despawned = false;
                    item.Life++;
                    item.Instance.gameObject.SetActive(true);
                    return item.Instance;
                }
            }

            Transform clone = Object.Instantiate(prefab, pos, rot, parent);

            PooledInstance created = new PooledInstance();
            created.Instance = clone;
            created.Prefab = prefab;
            created.Life = 1;
            instances.Add(created);
            return clone;
        }

        public void Despawn(Transform instance)
        {
            if (instance == null)
            {
                return;
            }

            PooledInstance item = Find(instance);
            if (item == null)
            {
                // Not spawned by this pool: it is taken in, but never handed out again.
                item = new PooledInstance();
                item.Instance = instance;
                instances.Add(item);
            }
            else if (item.Despawned)
            {
                return;
            }

            item.Despawned = true;
            // Told while still active, so the message reaches its scripts.
            instance.gameObject.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
        }

        public void Despawn(Transform instance, float seconds)
        {
            if (instance == null)
            {
                return;
            }

            PooledInstance item = Find(instance);
            int life = item != null ? item.Life : 0;
            Timer.StartCoroutine(DespawnAfter(instance, life, seconds));
        }

        private IEnumerator DespawnAfter(Transform instance, int life, float seconds)
        {
            yield return new WaitForSeconds(seconds);

            // Skipped when the instance was despawned and spawned again meanwhile.
            PooledInstance item = Find(instance);
            if (item == null || item.Life == life)
            {
                Despawn(instance);
            }
        }

        private PooledInstance Find(Transform instance)
        {
            for (int i = 0; i < instances.Count; i++)
            {
                if (ReferenceEquals(instances[i].Instance, instance))
                {
                    return instances[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The pool's own object, kept across scenes, that runs the timed despawns.
        /// </summary>
        private SpawnPoolTimer Timer
        {
            get
            {
                if (timer == null)
                {
                    GameObject group = new GameObject(poolName + " Pool");
                    Object.DontDestroyOnLoad(group);
                    timer = group.AddComponent<SpawnPoolTimer>();
                }
                return timer;
            }
        }
    }

    internal class SpawnPoolTimer : MonoBehaviour
    {
    }
}
