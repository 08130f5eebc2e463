/*
 * Asset listing lockable items by string id with their coin cost; IsContains checks for an exact
 * id, and Setting.GetCostItem reads costs from the same list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataBase : ScriptableObject
{
    public List<LockElement> lockIdList;

    public bool IsContains(string id)
    {
        return lockIdList.Any(x => x.idLockItem == id);
    }

    [System.Serializable]
    public class LockElement
    {
        public string idLockItem;
        public int cost;

        public LockElement(string idLockItem, int cost)
        {
            this.idLockItem = idLockItem;
            this.cost = cost;
        }
    }
}
