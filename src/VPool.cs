/*
 * Keeps named pools of reusable prefab instances. Awake copies the inspector setup into the static
 * poolList that all static methods read, so it must run before GetItem. GetItem reuses the first
 * item whose isActive is false or instantiates a new one; RemoveItem drops an item from its pool
 * and destroys it, and also receives VPoolItem.destroyVPoolItemEvent. With a positive
 * timeAutoClearPool, idle inactive items are pruned periodically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using UniRx;

public class VPool : MonoBehaviour
{
    private static VPool inst;
    public static VPool Inst
    {
        get
        {
            if (!inst)
            {
                // Searches inactive objects too; stays null when no VPool exists.
                inst = Resources.FindObjectsOfTypeAll<VPool>().FirstOrDefault();
            }
            return inst;
        }
    }
    
    [Serializable]
    public class Pool
    {
        public string name;
        [AssetsOnly]
        public GameObject prefab;
        public Transform parent;
        public List<VPoolItem> items;
    }

    [Header("Настройки")]
    public float timeAutoClearPool;
    public List<Pool> poolSetupList;

    public static List<Pool> poolList;


    void Awake()
    {
        // Copies only the list: the Pool entries and their items lists are shared with
        // poolSetupList.
        poolList = new List<Pool>(poolSetupList);
        VPoolItem.destroyVPoolItemEvent.Subscribe(RemoveItem).AddTo(this);

        if (timeAutoClearPool > 0)
        {
            // Checks every 10 seconds whatever timeAutoClearPool is, so an item can outlive its
            // limit by up to 10 seconds.
            Observable.Interval(TimeSpan.FromSeconds(10))
                .TakeUntilDisable(this)
                .Subscribe(_ =>
                {
                    ClearNotUseItemPool();
                })
                .AddTo(this);
        }
    }


    static VPoolItem AddItem(Pool pool)
    {
        // The enable flag of GetItem does not apply here; a new item keeps the prefab's own active
        // state.
        GameObject go = Instantiate(pool.prefab, pool.parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        VPoolItem vpi = go.GetComponent<VPoolItem>();
        vpi.nameItem = pool.name;
        pool.items.Add(vpi);
        
        return vpi;
    }
    public static VPoolItem GetItem(string namePool, bool enable = true)
    {
        Pool pool = poolList.FirstOrDefault(x => x.name == namePool);

        if (pool == null)
        {
            return null;
        }
        
        // Reuse depends on isActive, not on the GameObject state, so an item taken with enable
        // false still counts as in use.
        VPoolItem item = pool.items.FirstOrDefault(x => !x.isActive.Value);
        
        if (item != null)
        {
            item.transform.SetAsLastSibling();
            
            if (enable)
            {
                item.gameObject.SetActive(true);
            }
            else
            {
                // Reserves the item without showing it; it stays taken until isActive is set back
                // to false.
                item.isActive.Value = true;
            }
            
            return item;
        }

        // No free item, so the pool grows by one.
        return AddItem(pool);
    }
    
    public static void RemoveItem(VPoolItem itm)
    {
        Pool pool = poolList.FirstOrDefault(x => x.name == itm.nameItem);

        if (pool == null)
        {
            return;
        }
        
        pool.items.Remove(itm);

        // Unity's Equals reports a destroyed object as null, so an already destroyed item is only
        // dropped from the list.
        if (!itm.Equals(null))
        {
            Destroy(itm.gameObject);
        }
    }
    public void ClearNotUseItemPool()
    {
        float time = Time.time;

        // Removal waits for a second loop because RemoveItem edits the items list being walked.
        List<VPoolItem> delList = new List<VPoolItem>();

        foreach (Pool pl in poolList)
        {
            foreach (VPoolItem itm in pl.items)
            {
                // E.g. with timeAutoClearPool 30, an inactive item last used at 100 s goes at the
                // first check at or after 130 s; isNotDestroy items stay.
                if (!itm.gameObject.activeInHierarchy && time - itm.lastUseTime >= timeAutoClearPool && !itm.isNotDestroy)
                {
                    delList.Add(itm);
                }
            }
        }
        foreach (VPoolItem r in delList)
        {
            RemoveItem(r);
        }
    }

    /// <summary>
    /// Destroys every item in every pool, active or not, isNotDestroy included.
    /// </summary>
    public static void ClearAllPool()
    {
        List<VPoolItem> delList = new List<VPoolItem>();

        foreach (Pool pl in poolList)
        {
            foreach (VPoolItem itm in pl.items)
            {
                delList.Add(itm);
            }
        }
        foreach (VPoolItem r in delList)
        {
            RemoveItem(r);
        }
    }
}
