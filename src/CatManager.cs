using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UniRx;
using UnityEngine;
using VLB;
using Sydaren;

public class CatManager : MonoBehaviour
{
    static CatManager inst;
    public static CatManager Inst
    {
        get
        {
            // Unity's null check also catches a destroyed instance.
            if (!inst)
                inst = FindObjectOfType<CatManager>();
            return inst;
        }
    }

    [Header("Сохраненные данные")]
    public DataSave ds;

    [Header("Параметры")]
    public float spawnCatTimer;
    public List<Cat.CodeName> queueCatBuy;

    [Header("Состояния")]
    public bool isCanGoTimer;
    [Tooltip("0-дверь закрыта,1-звонок,2-дверь открыта")]
    public IntReactiveProperty doorState;

    void OnEnable()
    {
        // Must run first, because the subscriptions and SetPlace read ds.
        Load();

        // Skip(1) drops the emission made on subscribe. An open door needs no door call.
        this.doorState.Skip(1)
            .Subscribe(v =>
            {
                switch (v)
                {
                    case 0: Door.Inst.Close(); break;
                    case 1: Door.Inst.Bell(); break;
                    case DoorState.doorOpen: break;
                }
            })
            .AddTo(this);

        StartCoroutine(CrtTimer());

        Rx();
        SetStartTimer();

    }

    /// <summary>
    /// The delay grows with the number of cats. For example, 2 cats with spawnOneCatTime 10 give 20
    /// s, and 0 cats ring at the next tick. The timer is armed only while a place is free. Setting
    /// 0 when the door is already 0 emits nothing, so Close is not called again.
    /// </summary>
    void SetStartTimer()
    {
        this.doorState.Value = 0;
        this.spawnCatTimer = GameCollections.Inst.cats.Count * Stats.Inst.stats.spawnOneCatTime;
        if (GameCollections.Inst.cats.Count < GameCollections.Inst.places.Count)
            this.isCanGoTimer = true;
    }

    IEnumerator CrtTimer()
    {
        while (true)
        {
            if (this.isCanGoTimer)
            {
                this.spawnCatTimer -= Time.deltaTime;
                if (this.spawnCatTimer <= 0)
                {
                    // Rings once. The timer stays off until SetStartTimer runs again.
                    this.isCanGoTimer = false;
                    this.doorState.Value = 1;
                }
            }

            yield return null;
        }
    }

    void Rx()
    {
        //Хотим заспавнить кота если хватает места
        MessageBroker.Default.Receive<MsgBase>()
            .Where(msg => msg.id == VShareData.MSG_OPEN_DOOR)
            .Subscribe(msg =>
            {
                //Берем коды бесплатных котов
                var codesFree = Stats.Inst.stats.cats
                    .Where(v => v.cost == 0)
                    .Select(v => v.codeName)
                    .ToList();

                //Берем коды котов за голоду, которые пользователь еще не открыл
                var codesCost = Stats.Inst.stats.cats
                    .Where(v => v.cost != 0 && PlayerPrefs.GetInt("cat_" + v.codeName, 0) == 0)
                    .Select(v => v.codeName)
                    .ToList();

                //Объединяем их и выбираем случайнго из диапазона
                var curCode = codesFree.Union(codesCost).ToList().RandomElement();

                //Если есть очередь на покупку, то спавним того что у нас в очереди на покупку
                if (this.queueCatBuy.Count > 0)
                {
                    // Queued cats take priority, first in, first out. The random pick above is
                    // discarded.
                    curCode = this.queueCatBuy[0];
                    this.queueCatBuy.RemoveAt(0);
                }

                SpawnCatInDoor(curCode);
            })
            .AddTo(this);

        MessageBroker.Default.Receive<MsgBase>()
            .Where(msg => msg.id == VShareData.MSG_CAT_PLACE_OUT_DOOR)
            .Subscribe(msg =>
            {
                // Published by Cat.SetPlace when a cat leaves the door place.
                SetStartTimer();
            })
            .AddTo(this);

        //Уходит кот
        MessageBroker.Default.Receive<MsgBase>()
            .Where(msg => msg.id == VShareData.MSG_CAT_GO_AWAY)
            .Subscribe(msg =>
            {
                var catId = (int)msg.data;
                DestroyCat(catId);
                //После ухода кота если свободный слот, то таймер возобновляется
                if (GameCollections.Inst.cats.Count + 1 == GameCollections.Inst.places.Count)
                    SetStartTimer();
            })
            .AddTo(this);

        //Выбрал платного кота в магазин, добавляю в список очереди, в которых порядок появления в дверь
        MessageBroker.Default.Receive<MsgBase>()
            .Where(msg => msg.id == VShareData.MSG_CAT_UNLOCK)
            .Subscribe(msg =>
            {
                var codeName = (Cat.CodeName)msg.data;
                // Duplicate codes can be queued, and each one spawns in turn.
                this.queueCatBuy.Add(codeName);
            })
            .AddTo(this);

        //Купил кота, добавляю в список очереди, в которых порядок появления в дверь
        MessageBroker.Default.Receive<MsgBase>()
            .Where(msg => msg.id == VShareData.MSG_CAT_BUY)
            .Subscribe(msg =>
            {
                var codeName = (Cat.CodeName)msg.data;
                this.queueCatBuy.Add(codeName);
            })
            .AddTo(this);
    }

    //Загружаем котиков, которые были раньше и спавним
    public void Load()
    {
        // Replaces the scene cats with the saved ones, keeping their saved ids.
        this.ds = LoadProgress();
        VLab.DestroyAllChild(GameCollections.Inst.catPath);
        GameCollections.Inst.cats.Clear();

        foreach (var c in this.ds.catList)
            SpawnCat(c.codeName, c.placeNum, c.catId);

        MessageBroker.Default.Publish(MsgBase.Create(this, VShareData.MSG_CAT_PLACE_IN_ROOM, this.ds.catList.Count));
    }

    ///<summary>Спавним кота у двери</summary>
    public Cat SpawnCatInDoor(Cat.CodeName code)
    {
        // Returns null when every place is taken.
        if (FindFreePlace() < 0) return null;
        var cat = SpawnCat(code, GameCollections.Inst.places[FindFreePlace()].num);
        // The cat first occupies a free place so SetPlace has a place to swap from. It then moves
        // to the door place, and the free place gets the door place's previous occupant, or null.
        cat.SetPlace(Door.Inst.doorPlaceCat);

        return cat;
    }
    Cat SpawnCat(Cat.CodeName code, int placeNum, int catId = -1)
    {
        Cat pref = GameCollections.Inst.catPrefabs.FirstOrDefault(v => v.codeCatName == code);
        PlaceCat place = GameCollections.Inst.places.FirstOrDefault(v => v.num == placeNum);
        if (pref && place)
        {
            GameObject instance = VLab.SpawnObj(pref.gameObject, place.transform, Vector3.zero, Vector3.one);
            var cat = instance.GetComponent<Cat>();
            // The clone keeps the prefab's id; -1 keeps it from taking an id in the search below.
            cat.id = -1;
            GameCollections.Inst.cats.Add(cat);

            // A negative catId means a new cat. Saved cats keep their id.
            cat.id = catId < 0 ? FindFreeIndexCat() : catId;
            cat.placeCat = place;
            place.cat = cat;

            // Skipping known ids keeps Load from duplicating entries.
            if (this.ds.catList.All(v => v.catId != cat.id)) //Если кота нет в сохранениях
                ds.catList.Add(new DataSave.CatData(cat.codeCatName, cat.id, placeNum));

            return cat;
        }
        else
        {
            Debug.LogError("В префабах нет такого кодаКота, или неверный номер места");
            return null;
        }
    }

    /// <summary>
    /// Returns the lowest unused id below the cat count. It is called after the new cat is added,
    /// and -1 means none was found. Load drops entries with id -1.
    /// </summary>
    int FindFreeIndexCat()
    {
        for (int i = 0; i < GameCollections.Inst.cats.Count; i++)
        {
            if (GameCollections.Inst.cats.All(v => v.id != i))
                return i;
        }

        return -1;
    }

    int FindFreePlace()
    {
        // Returns a list index, or -1 when no place is free.
        return GameCollections.Inst.places.FindIndex(v => v.cat == null);
    }

    void DestroyCat(int id)
    {
        var finded = this.ds.catList.FirstOrDefault(v => v.catId == id);
        if (finded != null)
            this.ds.catList.Remove(finded);

        var cat = GameCollections.Inst.cats.FirstOrDefault(v => v.id == id);
        if (cat != null)
        {
            // place.cat still references the object. Unity's null check reports it as null once
            // destroyed, which frees the place.
            cat.placeCat = null;
            GameCollections.Inst.cats.Remove(cat);
            Destroy(cat.gameObject);

            // Published only when a scene cat was found.
            MessageBroker.Default.Publish(MsgBase.Create(this, VShareData.MSG_CAT_PLACE_IN_ROOM, -1));
        }
    }

    DataSave LoadProgress()
    {
        if (PlayerPrefs.HasKey("data"))
        {
            var loadDs = (DataSave)PlayerPrefsSerializer.Load("data");

            //Находим и удаляем в сохранениях котов в такими не правильными номерами мест и catId
            loadDs.catList
                .Where(v => v.placeNum == GameCollections.DOOR_PLACE_NUM || v.catId == -1)
                .ToList()
                .ForEach(v => loadDs.catList.Remove(v));

            // An empty save is deleted so the new-game branch below runs.
            if (loadDs.catList.Count == 0) //Сохранения есть, но в них нет котов
                PlayerPrefs.DeleteKey("data");
            else
                return loadDs;
        }

        if (PlayerPrefs.HasKey("data") == false) //Для новой игры
        {
            var loadDs = new DataSave();
            Debug.Log("Новый запуск");

            loadDs.catList = new List<DataSave.CatData>();

            //Вытаскиваем котов у которых cost=0(Бесплатные коты)
            var code = Stats.Inst.stats.cats.Where(v => v.cost == 0).ToList().RandomElement().codeName;
            //Случайного котика дарим новоиспеченному игроку
            loadDs.catList.Add(new DataSave.CatData(code, 0, 3));

            PlayerPrefsSerializer.Save("data", loadDs);

            return loadDs;
        }

        return null;
    }

    public void SaveProgress()
    {
        PlayerPrefsSerializer.Save("data", this.ds);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        SaveProgress();
    }

    void OnApplicationQuit()
    {
        SaveProgress();
    }

}
