/*
 * Serializable save record: a list of cats, each stored by code name, id and place number, with
 * public fields so Unity serialization can persist them.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class DataSave
{
    public List<CatData> catList;

    [Serializable]
    public class CatData
    {
        public Cat.CodeName codeName;
        public int catId;
        public int placeNum;

        public CatData(Cat.CodeName codeName, int catId, int placeNum)
        {
            this.codeName = codeName;
            this.catId = catId;
            this.placeNum = placeNum;
        }
    }
}
