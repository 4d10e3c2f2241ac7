/*
 * Pools inactive instances of Resources prefabs per path, each with a target size. addPrefab loads
 * the prefab and fills or trims its list to the target. getObject reactivates and hands out a
 * pooled instance, or creates one when none is spare. recycleObject deactivates and stores
 * returned instances until the target is reached and destroys the rest. updateCheackPoolSize
 * reports once per second how far each pool is below its target so loadObect can refill it;
 * DeletePrefab and ClearAll destroy pooled instances, drop the bookkeeping and unload unused
 * assets, all inside one lazily created shared instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace lormeRel
{
    /// <summary>
    /// 对象池-game
    /// </summary>
    public class GameObjectPool
    {
        private static GameObjectPool mInstance;

        public static GameObjectPool getInstance()
        {
            if (mInstance == null)
            {
                mInstance = new GameObjectPool();
            }

            return mInstance;
        }

        //key:prefab name; pool: game object acitve == false!
        private Dictionary<string, List<GameObject>> mPrefabPools;

        //stor the pool number of each prefab
        private Dictionary<string, int> mPoolSizePerPrafab;

        //stor the prefab
        private Dictionary<string, GameObject> mPrefabs;

        //stor the not filled pool
        private Dictionary<string, int> mPoolsForAyssnc;

        private GameObjectPool()
        {
            mPrefabPools = new Dictionary<string, List<GameObject>>();
            mPoolSizePerPrafab = new Dictionary<string, int>();
            mPrefabs = new Dictionary<string, GameObject>();
            mPoolsForAyssnc = new Dictionary<string, int>();
        }

        //key : prefab name value : pool size
        public void addPrefab(string prefab, int poolSize)
        {
            // The prefab asset is loaded once per path and cached in mPrefabs; later calls that
            // only change the size reuse it.
            if (!mPrefabs.ContainsKey(prefab))
            {
                mPrefabs.Add(prefab, Resources.Load<GameObject>(prefab));
            }

            if (mPrefabPools.ContainsKey(prefab))
            {
                mPoolSizePerPrafab[prefab] = poolSize;
            }
            else
            {
                mPrefabPools.Add(prefab, new List<GameObject>());
                mPoolSizePerPrafab.Add(prefab, poolSize);
            }

            List<GameObject> mPool = mPrefabPools[prefab];
            // Trimming walks from the end so RemoveAt never shifts an index still to be visited;
            // e.g. 5 pooled with poolSize 3 destroys indices 4 and 3.
            if (mPool.Count > poolSize)
            {
                int totalNum = mPool.Count;
                for (int i = totalNum - 1; i >= poolSize; i--)
                {
                    GameObject destroyObj = mPool[i];
                    GameObject.Destroy(destroyObj);
                    mPool.RemoveAt(i);
                }
            }
            else if (mPool.Count < poolSize)
            {
                for (int i = mPool.Count; i < poolSize; i++)
                {
                    GameObject obj = GameObject.Instantiate<GameObject>(mPrefabs[prefab]);
                    obj.SetActive(false);
                    // Objects filled while the battle runs are not marked DontDestroyOnLoad, so
                    // they are destroyed with the next scene change. Objects filled in any other
                    // state survive it.
                    if (Config.mGameState != Game_State.Game_State_Runing)
                    {
                        GameObject.DontDestroyOnLoad(obj);
                    }
                    mPool.Add(obj);
                }
            }
        }

        public void recycleObject(GameObject obj, string prefabName)
        {
            // Instances of paths never registered through addPrefab are destroyed instead of
            // pooled.
            if (!mPrefabPools.ContainsKey(prefabName))
            {
                GameObject.Destroy(obj);
                return;
            }

            List<GameObject> mPool = mPrefabPools[prefabName];
            // The stored target caps the pool: once the count reaches it, further returns are
            // destroyed, so recycling never grows a pool past the size set in addPrefab.
            if (mPool.Count >= mPoolSizePerPrafab[prefabName])
            {
                GameObject.Destroy(obj);
            }
            else
            {
                obj.SetActive(false);
                mPool.Add(obj);
            }
        }

        public GameObject getObject(Transform trs, string prefabName)
        {
            // isDirty selects the fallback of creating a fresh instance, taken when the path has
            // no pool or its pool is empty.
            bool isDirty = false;
            GameObject obj = null;

            //index error
            if (!mPrefabPools.ContainsKey(prefabName))
            {
                isDirty = true;
            }

            //parpare new pool 
            if (!isDirty)
            {
                List<GameObject> mPool = mPrefabPools[prefabName];
                if (mPool == null || mPool.Count <= 0)
                {
                    isDirty = true;
                }
                else
                {
                    obj = mPool[0];
                }
            }

            //add new pool;
            if (isDirty)
            {
                // A fresh instance skips the activation and collider steps below, and it is not
                // recorded in the pool.
                obj = GameObject.Instantiate(Resources.Load<GameObject>(prefabName));
                obj.transform.parent = trs;                
                return obj;
            }

            obj.SetActive(true);
            obj.transform.parent = trs;
            // A CircleCollider2D on a pooled object is switched back on before hand-out; objects
            // without one are left as they are.
            CircleCollider2D circle = obj.GetComponent<CircleCollider2D>();
            if (null != circle)
            {
                circle.enabled = true;
            }
            // Remove drops the first match, which is the object just read from index 0.
            mPrefabPools[prefabName].Remove(obj);
            return obj;
        }

        public GameObject getObjet(Transform trs, string prefabName, MonseterDataForTrigger monster)
        {
            // The prefab must carry MonsterData and MonsterAi; otherwise GetComponent returns null
            // and the assignments below throw.
            GameObject obj = getObject(trs, prefabName);
            MonsterData data = obj.GetComponent<MonsterData>();
            obj.name = monster.mName;
            Vector3 depos = Vector3.zero;
            depos.x = monster.mPosX;
            depos.y = monster.mPosY;
            // Position comes from the trigger data, with a fixed z of -2 in the parent's local
            // space.
            depos.z = -2f;
            obj.transform.localPosition = depos;

            data.mAtk = monster.mAtk;
            data.mAtkCoe = monster.mAtkCoe;
            data.mHp = monster.mHp;
            data.mHpCoe = monster.mHpCoe;
            data.mDefense = monster.mDefense;
            data.mDefenseCoe = monster.mDefenseCoe;
            data.mMoveSpeed = monster.mMoveSpeed;
            data.mLevel = monster.mLevel;
            data.mBufferType = monster.mBufferType;

            MonsterAi mAi = obj.GetComponent<MonsterAi>();
            mAi.wakeUp();
            mAi.mMapObject = trs.gameObject;
            return obj;
        }

        //unload prefab resource to update the pool
        public void DeletePrefab(string prefab)
        {

            // Unknown paths are ignored.
            if (!mPrefabPools.ContainsKey(prefab))
            {
                return;
            }

            //recycle all the gameobject for detroy
            List<GameObject> mPool = mPrefabPools[prefab];
            for (int i = 0; i < mPool.Count; i++)
            {
                GameObject.Destroy(mPool[i]);
            }

            //clear the pool
            mPool.Clear();

            mPrefabPools.Remove(prefab);

            //unload prefab
            mPrefabs.Remove(prefab);
            // The cached prefab reference is dropped just before this, so the asset can be treated
            // as unused if nothing else still refers to it.
            Resources.UnloadUnusedAssets();

            mPoolSizePerPrafab.Remove(prefab);
        }

        public void ClearAll()
        {
            //check every pool
            foreach (var perPool in mPrefabPools)
            {
                int dirtyNum = perPool.Value.Count;
                for (int i = 0; i < dirtyNum; i++)
                {
                    GameObject.Destroy(perPool.Value[i]);
                }
                perPool.Value.Clear();
            }

            // After this, every path must be registered again with addPrefab before recycleObject
            // will pool its instances.
            mPrefabPools.Clear();

            Resources.UnloadUnusedAssets();

            mPrefabs.Clear();
            mPoolSizePerPrafab.Clear();
        }
        private float mtimeCount;
        /// <summary>
        /// Interval in seconds between pool checks.
        /// </summary>
        private float mDelta = 1.0f; //wait for sec per time
        /// <summary>
        /// Meant to be called every frame, since Time.deltaTime is accumulated in mtimeCount.
        /// </summary>
        public Dictionary<string, int> updateCheackPoolSize()
        {
            //不是1秒时间到，
            mtimeCount += Time.deltaTime;
            if (mtimeCount < mDelta)
            {
                // Null means the interval has not yet elapsed; callers must check for it.
                return null;
            }
            mtimeCount = 0.0f;

            // The same dictionary is returned each time and cleared at the next check, so callers
            // should use it before calling again. E.g. a target of 10 with 7 pooled yields an
            // entry of 3, and full pools get no entry.
            mPoolsForAyssnc.Clear();
            foreach (var perPool in mPrefabPools)
            {
                int num = mPoolSizePerPrafab[perPool.Key];
                if (perPool.Value.Count < num)
                {
                    mPoolsForAyssnc.Add(perPool.Key, num - perPool.Value.Count);
                }
            }

            return mPoolsForAyssnc;
        }

        /// <summary>
        /// Creates at most num instances and stops early once the pool reaches its target. All
        /// instantiation happens before the single yield, in the first step of the enumerator. The
        /// path must be registered through addPrefab or the lookups throw, and unlike addPrefab
        /// these instances are never marked DontDestroyOnLoad.
        /// </summary>
        public IEnumerator loadObect(string prefab, int num)
        {
            for (int i = 0; i < num; i++)
            {
                if (mPrefabPools[prefab].Count >= mPoolSizePerPrafab[prefab])
                {
                    break;
                }
                GameObject obj = GameObject.Instantiate<GameObject>(mPrefabs[prefab]);
                obj.SetActive(false);
                mPrefabPools[prefab].Add(obj);
            }
            yield return 0;
        }
    }
}
