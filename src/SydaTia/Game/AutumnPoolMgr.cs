/*
 * Keeps one MyPool per name, each on its own child GameObject under this singleton manager.
 * CreatePool builds a pool either from a prefab loaded by name through the ResLoader or from a
 * clone of a prefab passed in. The pool is registered under that name in DicPool. Allocate and
 * Recycle find the pool again by name, so a recycled object's name must equal the key its pool was
 * registered under. Init must run before the string overload of CreatePool, which is the only
 * caller of m_Loader.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// 对象池管理类
    /// </summary>
    public class AutumnPoolMgr : TMonoSingleton<AutumnPoolMgr>
    {
        /// <summary>
        /// Set only through Init and read only by CreatePool(string, ...); until Init runs it is
        /// null and that overload fails on the LoadSync call.
        /// </summary>
        public ResLoader m_Loader;

        /// <summary>
        /// 字典数据结构，来保存对应实例化物体的名称Key
        /// </summary>
        public Dictionary<string, MyPool> DicPool = new Dictionary<string, MyPool>();
        
        public void Init(ResLoader loader)
        {
            m_Loader = loader;
        }
        /// <summary>
        /// 先创建池(可以选择提前进行创建对应的池)
        /// </summary>
        public void CreatePool(string name, int init, int max)
        {
            if (DicPool == null)
            {
                return;
            }

            // The name is both the dictionary key and the resource path; a repeated name logs an
            // error and keeps the existing pool unchanged.
            if (!DicPool.ContainsKey(name))
            {
                // Each pool gets its own container object, named like the key and parented under
                // the manager.
                GameObject mPool = new GameObject(name);
                mPool.transform.SetParent(transform);

                // The asset is loaded synchronously and handed to the pool as its template without
                // being instantiated here.
                GameObject mODPrefab = m_Loader.LoadSync(name) as GameObject;

                mPool.ResetTrs();
                // AddComponent returns the same MyPool instance that GetComponent fetches on the
                // next line.
                mPool.AddComponent<MyPool>().InitPool(mODPrefab, init, max);
                DicPool.Add(name, mPool.GetComponent<MyPool>());
            }
            else
            {
                Log.e("Already add this pool!");
            }
        }

        public void CreatePool(GameObject prefab, int init, int max)
        {
            if (DicPool == null)
            {
                return;
            }

            if (!DicPool.ContainsKey(prefab.name))
            {
                GameObject mPool = new GameObject(prefab.name);
                mPool.transform.SetParent(transform);

                // The pool's template is a scene clone rather than the prefab asset itself, and
                // Unity appends "(Clone)" to a clone's name.
                var mODPrefab = Instantiate(prefab);
                // Renaming the clone back keeps its name equal to the dictionary key.
                mODPrefab.name = prefab.name;        // 将资源名称 名称赋值给GameObject，方便创建


                mPool.ResetTrs();
                mPool.AddComponent<MyPool>().InitPool(mODPrefab, init, max);
                DicPool.Add(prefab.name, mPool.GetComponent<MyPool>());
            }
            else
            {
                Log.e("Already add this pool!");
            }
        }

        /// <summary>
        /// 创建外界所需对象
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public GameObject Allocate(string name)
        {
            MyPool mPool = null;
            // When the name is unknown, TryGetValue leaves mPool null, so the method logs and
            // returns null instead of throwing.
            DicPool.TryGetValue(name, out mPool);

            if (mPool != null)
            {
                return mPool.Allocate();
            }

            Log.e("not found {0}pool", name);
            return null;
        }

        /// <summary>
        /// 回收对象
        /// </summary>
        /// <param name="go"></param>
        /// <param name="delay"></param>
        public void Recycle(GameObject go, float delay = 0)
        {
            // An object named "AutumnPool" is ignored silently, without the "not found" log.
            if (go.name == "AutumnPool")
                return;

            MyPool mPool = null;
            DicPool.TryGetValue(go.name, out mPool);

            if (mPool != null)
            {
                // The delay is passed straight to the pool's Despawn.
                mPool.Despawn(go, delay);
            }
            else
            {
                Log.e("not found {0}pool", go.name);
            }
        }
    }
}
