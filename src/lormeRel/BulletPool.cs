/*
 * Keeps lists of spare instances per Resources path in one lazily created shared instance.
 * AddBullet creates instances up front, GetBullet hands them out, and RecycleBullet takes them
 * back. Activation state is left to the caller, except that AddBullet can deactivate what it
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace lormeRel
{
    /// <summary>
    /// 对象池-bullet
    /// </summary>
    public class BulletPool
    {
        //key:prefab name; pool: game object acitve == false!
        private Dictionary<string, List<GameObject>> mBullets = new Dictionary<string, List<GameObject>>();

        private static BulletPool mInstance = null;
        private BulletPool()
        {

        }

        public static BulletPool getInstance()
        {
            if (mInstance == null)
            {
                mInstance = new BulletPool();
            }
            return mInstance;
        }

        public void AddBullet(string prefab, int size, bool activeByRender = true)
        {
            int createNum = 0;
            if (mBullets.ContainsKey(prefab))
            {
                // If the pool already holds more than size, createNum goes negative and the loop
                // below creates nothing; no existing instance is removed.
                createNum = size - mBullets[prefab].Count;
            }
            else
            {
                createNum = size;
                mBullets.Add(prefab, new List<GameObject>());
            }

            for (int i = 0; i < createNum; i++)
            {
                GameObject bullet = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(prefab));
                mBullets[prefab].Add(bullet);
                // New instances stay active unless activeByRender is false, so the pool can hold
                // active objects.
                if (!activeByRender)
                {
                    bullet.SetActive(false);
                }                
            }
        }

        //获取物体
        public GameObject GetBullet(string prefab)
        {
            bool bInstance = false;
            if (!mBullets.ContainsKey(prefab))
            {
                bInstance = true;
                mBullets.Add(prefab, new List<GameObject>());
            }

            if(mBullets[prefab].Count <= 0)
            {
                bInstance = true;
            }

            // A missing or empty pool yields a fresh instance that is not recorded in the pool; it
            // only joins the pool if it is later recycled.
            if (bInstance)
           {
                return GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(prefab));
            }

            GameObject returnObj = mBullets[prefab][0];
            mBullets[prefab].Remove(returnObj);
            return  returnObj;
        }

        //回收物体
        public void RecycleBullet(GameObject obj,string prefab)
        {
            // The prefab must already have a list (made by AddBullet or GetBullet), since the
            // dictionary indexer throws for an unknown key; the object is stored as is, without
            // being deactivated.
            mBullets[prefab].Add(obj);
        }

        public void clear()
        {
            mBullets.Clear();
        }
    }
}
