/*
 * Persistent scene singleton that holds the account and lock-cost assets and the player state:
 * coins mirrored into PlayerPrefs, the chosen index, a language flag and god mode. Lock state
 * lives in PlayerPrefs under each item id, with 0 meaning open. Init seeds first-run locks, then
 * binds coins.
 */
using System.Linq;
using UniRx;
using UnityEngine;

public class Setting : MonoBehaviour
{
    private static Setting _inst;

    /// <summary>
    /// Lazily finds and caches the instance. FindObjectsOfTypeAll also returns prefab assets, so
    /// the scene-name check keeps only objects that live in a scene.
    /// </summary>
    public static Setting Inst
    {
        get
        {
            if (!_inst)
                _inst = Resources.FindObjectsOfTypeAll<Setting>().FirstOrDefault(x => x.gameObject.scene.name != null);
            return _inst;
        }
    }
    [Sirenix.OdinInspector.InlineEditorAttribute]
    public AccountBase ab;
    [Sirenix.OdinInspector.InlineEditorAttribute]
    public DataBase db;

    public IntReactiveProperty coin;//монеты
    public int choose = 0;//текущий выбранный кот
    public bool isRU;
    public bool isGodMode = false;//чит

    private void Start()
    {
        if (Inst == this)
        {
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
        isGodMode = false;
        isRU = Application.systemLanguage == SystemLanguage.Russian;
    }

    public void Init()
    {
        LoadProgress(); //обновление прогресса
        // The stored coin count is loaded when the subscription is made, and every later change is
        // written back under the coin key.
        coin.DoOnSubscribe(() =>
        {
            coin.Value = PlayerPrefs.GetInt("coin", 0);
        }).Subscribe(x =>
        {
            PlayerPrefs.SetInt("coin", coin.Value);
        }).AddTo(this);
    }

    public void LoadProgress()
    {
        // This runs only when no version key exists. Each cat whose cost is not 0, -1 included, is
        // stored as 1, which GetOpenItem reads as locked.
        if (!PlayerPrefs.HasKey("version"))
        {
            PlayerPrefs.SetInt("version", 0);
            PlayerPrefs.SetInt("coin", 0);

            var stat = Stats.Inst.stats;
            for (int i = 0; i < stat.cats.Count; i++)
            {//раскрыть всех бесплатных
                if (stat.cats[i].cost != 0)
                    PlayerPrefs.SetInt("cat_" + stat.cats[i].codeName, 1);
            }
        }
    }

    public bool GetOpenItem(string idLockText)
    {
        // God mode opens everything; otherwise a missing key counts as 0, so unknown ids read as
        // open.
        return isGodMode ? true : PlayerPrefs.GetInt(idLockText, 0) == 0;
    }

    public int GetCostItem(string idLockText)
    {
        var lockItem = db.lockIdList.FirstOrDefault(x => x.idLockItem == idLockText);
        if (lockItem != null)
            return lockItem.cost;
        else
        {//не найден котятка
            Debug.LogError("Цена не найдена <b>" + idLockText + "</b>");
            return 0;
        }
    }

    public void OnLockSaveItem(string idLockText, bool isOpen = true)
    {
        PlayerPrefs.SetInt(idLockText, isOpen ? 0 : 1);
    }

    public void OnLockAllItem()
    {
        isGodMode = true;
    }
}
