using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Pools keyed by name; an allocated object carries its pool's name, which Recycle looks up.
    /// </summary>
    public class GameObjectPoolMgr : TMonoSingleton<GameObjectPoolMgr>
    {
        private Dictionary<string, MyPool> m_Pools = new Dictionary<string, MyPool>();

        /// <summary>
        /// maxCount bounds the idle objects kept (-1 = no bound); initCount are made at once.
        /// </summary>
        public void AddPool(string poolName, GameObject prefab, int maxCount, int initCount)
        {
            if (m_Pools.ContainsKey(poolName))
            {
                return;
            }
            GameObject root = new GameObject(poolName);
            root.transform.SetParent(transform);
            MyPool pool = root.AddComponent<MyPool>();
            pool.InitPool(prefab, initCount, maxCount);
            m_Pools.Add(poolName, pool);
        }

        public GameObject Allocate(string poolName)
        {
            MyPool pool;
            if (!m_Pools.TryGetValue(poolName, out pool))
            {
                Log.w("No pool {0}", poolName);
                return null;
            }
            return pool.Allocate();
        }

        public void Recycle(GameObject go)
        {
            MyPool pool;
            if (m_Pools.TryGetValue(go.name, out pool))
            {
                pool.Despawn(go, 0);
            }
            else
            {
                Destroy(go);
            }
        }
    }

    /// <summary>
    /// Copies of one template, named like the pool object. Idle copies wait inactive under it.
    /// </summary>
    public class MyPool : MonoBehaviour
    {
        private GameObject m_Prefab;
        private int m_MaxCount;
        private Stack<GameObject> m_Idle = new Stack<GameObject>();

        public void InitPool(GameObject prefab, int initCount, int maxCount)
        {
            m_Prefab = prefab;
            m_MaxCount = maxCount;
            for (int i = 0; i < initCount; i++)
            {
                Despawn(Create(), 0);
            }
        }

        public GameObject Allocate()
        {
            GameObject go = m_Idle.Count > 0 ? m_Idle.Pop() : Create();
            go.SetActive(true);
            return go;
        }

        public void Despawn(GameObject go, float delay)
        {
            if (delay > 0)
            {
                TMonoSingleton<Timer>.S.Post2Scale(count => Despawn(go, 0), delay);
                return;
            }
            if (go == null || m_Idle.Contains(go))
            {
                return;
            }
            go.SetActive(false);
            go.transform.SetParent(transform);
            if (m_MaxCount < 0 || m_Idle.Count < m_MaxCount)
            {
                m_Idle.Push(go);
            }
            else
            {
                Destroy(go);
            }
        }

        private GameObject Create()
        {
            GameObject go = Instantiate(m_Prefab, transform);
            go.name = name;
            return go;
        }
    }

    /// <summary>
    /// Returns its effect to the pool once it has played, after the particle duration (1 s without
    /// particles), unless the timeout is switched off.
    /// </summary>
    public class ParticleCtrller : MonoBehaviour
    {
        public Action overCallback;
        private float m_MaxTime;
        private float m_Time;

        private void OnEnable()
        {
            ResetMaxTimeUseful(-1);
        }

        private void Update()
        {
            if (m_MaxTime < 0)
            {
                return;
            }
            m_Time += Time.deltaTime;
            if (m_Time < m_MaxTime)
            {
                return;
            }
            m_MaxTime = -1;
            Action callback = overCallback;
            overCallback = null;
            if (callback != null)
            {
                callback();
            }
            TMonoSingleton<GameObjectPoolMgr>.S.Recycle(gameObject);
        }

        public void SetMaxTimeUseless()
        {
            m_MaxTime = -1;
        }

        /// <summary>
        /// Restarts the timeout with time seconds, or the particle duration for a negative time.
        /// </summary>
        public void ResetMaxTimeUseful(float time)
        {
            ParticleSystem ps = GetComponent<ParticleSystem>();
            m_Time = 0;
            m_MaxTime = time >= 0 ? time : (ps != null ? ps.main.duration : 1f);
        }
    }
}
