/*
 * Runs a game-scene session. On enable it initializes settings, shows the start animation, hides
 * the shop and wires subscriptions that end when the object is disabled. The subscriptions mirror
 * coins into the "coin" text and award coins when a cat finishes dancing. They return to the menu
 * on Escape or the back button. They show the lose screen when no cats remain, or the only one
 * left stands at the door. They show the shop once the start animation object turns inactive.
 */
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;
using DG.Tweening;
using UniRx;
using UnityEngine.UI;
using System.Linq;
using Ads;
using UnityEngine.SceneManagement;

public class GameMode : MonoBehaviour
{
    static GameMode inst;

    public CanvasGroup loseCanvasGroup;

    [Header("Анимация")]
    public GameObject animationStartScreenObj;

    public static GameMode Inst
    {
        get
        {
            if (!inst)
            {
                // FindObjectsOfTypeAll also returns inactive objects, so the instance is found
                // even while its GameObject is disabled.
                inst = Resources.FindObjectsOfTypeAll<GameMode>().FirstOrDefault();
            }
            return inst;
        }
    }

    void OnEnable()
    {
        // Settings are initialized before rx subscribes to Setting.Inst.coin.
        Setting.Inst.Init();
        
        animationStartScreenObj.SetActive(true);
        // SetStart hides the shop before rx starts the watcher that later shows it.
        SetStart();
        rx();
    }

    void rx()
    {
        var coinVText = VTextValue.FindText("coin");

        Setting.Inst.coin.TakeUntilDisable(this)
            .Subscribe(v => coinVText.value.Value = v).AddTo(this);
        
        MessageBroker.Default.Receive<MsgBase>()
            .Where(msg => msg.id == VShareData.MSG_CAT_FINISHED_DANCE).TakeUntilDisable(this)
            .Subscribe(msg => 
            {
                // The message carries a cat id; coins depend on that cat's cost: 0 is free, below
                // 0 is unlocked by ads, above 0 is unlocked by coins.
                var id = (int)msg.data;
                var cat = GameCollections.Inst.GetCatWithId(id);
                
                if (cat != null)
                {
                    // Exactly one of the three cost branches runs, so each finished dance adds one
                    // reward; an id no longer in the cat list earns nothing.
                    var cost = Stats.Inst.stats.cats.FirstOrDefault(v => v.codeName == cat.codeCatName).cost;

                    if (cost == 0) 
                    {
                        Setting.Inst.coin.Value += Stats.Inst.stats.coinForFreeCat;
                    }
                    
                    if (cost < 0) 
                    {
                        Setting.Inst.coin.Value += Stats.Inst.stats.coinForLockAdsCat;
                    }

                    if (cost > 0) 
                    {
                        Setting.Inst.coin.Value += Stats.Inst.stats.coinForLockCoinCat;
                    }
                }
            }).AddTo(this);
        
        Observable.EveryUpdate().TakeUntilDisable(this).Subscribe(_ => 
        {
            // Выход из Игры
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                VSound.Click();
                CatManager.Inst.SaveProgress();
                // Progress is saved before the scene is swapped; time stopped by a lose or the
                // shop runs again.
                Time.timeScale = 1;
                SceneManager.LoadScene("Main");
                AdmobController.SceneLoading();
            }
        }).AddTo(this);

        // Unlike Escape, this path loads Main asynchronously and does not call SaveProgress first.
        VButton.onClick.TakeUntilDisable(this)
            .Where(x => x.nameObject == "back_gamemode")
            .Subscribe(_ => { Time.timeScale = 1; SceneManager.LoadSceneAsync("Main");}).AddTo(this);

        // конец игры
        MessageBroker.Default.Receive<MsgBase>()
            .Where(msg => msg.id == VShareData.MSG_CAT_GO_AWAY).TakeUntilDisable(this)
            .Subscribe(msg => {
                // Example: one cat left standing on place 777 ends the game; one cat left on any
                // other place does not.
                if (GameCollections.Inst.cats.Count == 0 || (GameCollections.Inst.cats .Count == 1 && GameCollections.Inst.cats[0].placeCat.num == GameCollections.DOOR_PLACE_NUM))
                    LoseShow();
            }).AddTo(this);
        
        // вызов старта
        this.ObserveEveryValueChanged(x => x.animationStartScreenObj.activeInHierarchy)
            .Where(b => !b).TakeUntilDisable(this)
            .Subscribe(_ => {
                Resources.FindObjectsOfTypeAll<BAnimaScale>()
                    .Where(v => v.animationName == "shop")
                    .ForEach(v => v.Show());
            }).AddTo(this);
    }

    void SetStart() 
    {
        loseCanvasGroup.gameObject.SetActive(false);

        // выключаем магазин
        Resources.FindObjectsOfTypeAll<BAnimaScale>()
            .Where(v => v.animationName == "shop")
            .ForEach(v => 
            { 
                v.gameObject.SetActive(false);
            });
    }

    void LoseShow()
    {
        // Saved progress under the "data" key is erased as soon as the game is lost.
        PlayerPrefs.DeleteKey("data");     

        loseCanvasGroup.alpha = 0;
        loseCanvasGroup.gameObject.SetActive(true);
        // The fade runs on unscaled time because time is frozen on the next line.
        loseCanvasGroup.DOFade(1, 0.1f).SetUpdate(true);
            
        Time.timeScale = 0;
    }

    public void btnShowAds()
    {
        VSound.Click();
        // The coin reward is added on the first confirmation only, and the subscription is
        // disposed with the popup.
        VAdsPopup.Init(0, Stats.Inst.stats.coinForAds, 0, 0);
        VAdsPopup.eventOk.Take(1).Subscribe(_ => 
        {
            Setting.Inst.coin.Value += Stats.Inst.stats.coinForAds;
        }).AddTo(VAdsPopup.disPopup);
    }
    
    public void BtnRestart()
    {
        VSound.Click();
        Time.timeScale = 1;
        // Time is unfrozen first because a lose leaves Time.timeScale at 0.
        SceneManager.LoadScene("Game");
        AdmobController.SceneLoading();
    }
}
