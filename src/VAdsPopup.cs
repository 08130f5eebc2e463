/*
 * Drives a modal popup that confirms spending coins or watching a rewarded ad. The static Init
 * finds the scene instance, calls init to freeze time, show the object and pick a message by type,
 * then raises eventOpen. BtnOk either confirms at once or waits for the ad result; confirmation
 * goes out through the static eventOk, whose subscription made in init hides the popup, while
 * BtnNo raises eventClose. Closing paths that deactivate the object end in OnDisable, which clears
 * isOpen and restores the saved time scale.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

using Ads;
using UniRx;
using UnityEngine.Assertions;

public class VAdsPopup : MonoBehaviour
{
    public bool isScene;
    public Text messageText;

    /// <summary>
    /// Passed to AdmobController.ShowRewardedVideo; the subscriptions placed on it are collected in
    /// disPopup.
    /// </summary>
    ISubject<Ads.ShowResult> getResult = new Subject<Ads.ShowResult>();
    ISubject<UnityEngine.Advertisements.ShowResult> getResultUnity = new Subject<UnityEngine.Advertisements.ShowResult>();

    
    /// <summary>
    /// Message kind set by init: 0 ad for coins, 1 shortfall plus ad, 2 purchase for coins, 3
    /// continue for an ad; any other value leaves the text unchanged.
    /// </summary>
    [HideInInspector]
    public int typePopup;

    static public bool isOpen;
    static public Subject<bool> eventOk = new Subject<bool>();
    static public Subject<bool> eventOpen = new Subject<bool>();
    static public Subject<bool> eventClose = new Subject<bool>();
    /// <summary>
    /// Shared by every instance; init clears it, so handlers from an earlier opening don't fire
    /// again.
    /// </summary>
    static public CompositeDisposable disPopup = new CompositeDisposable();

    /// <summary>
    /// Time scale in effect before the popup opened, put back by OnDisable.
    /// </summary>
    float tempTimeScale;

    public static void Init(int num = 3, int reward = 0, int cost = 0, int coin = 0)
    {
        // The search includes inactive objects; a null scene name marks a prefab asset, so only an
        // instance loaded in a scene is accepted.
        VAdsPopup vAdsPopup = Resources.FindObjectsOfTypeAll<VAdsPopup>().FirstOrDefault(x => x.gameObject.scene.name != null);
        if (vAdsPopup != null)
        {
            vAdsPopup.init(num, reward, cost, coin);
            // Raised only when an instance was found and set up.
            eventOpen.OnNext(true);
        }
        else
        {
            Debug.LogError("Не могу найти popup с рекламой");
        }
    }

    public void init(int num, int reward, int cost, int coin)
    {
        isOpen = true;
        // Saved before zeroing, so a game running at scale 1 returns to 1 when the popup closes.
        tempTimeScale = Time.timeScale;
        Time.timeScale = 0;
        disPopup.Clear();
        gameObject.SetActive(true);
        typePopup = num;
        // Any eventOk emission, from either button path, hides this popup and so runs OnDisable.
        eventOk.Subscribe(_ =>
        {
            gameObject.SetActive(false);
        }).AddTo(disPopup);

        bool isRus = Application.systemLanguage == SystemLanguage.Russian;
        if(num == 0)
        {
            messageText.text = isRus
                ? "Посмотреть рекламу и получить <b>" + reward + "</b> монет?"
                : "View ads and get <b>" + reward + "</b> coins?";
        }
        if (num == 1)
        {
            // Shows the shortfall, e.g. cost 150 and coin 120 give 30 missing coins.
            messageText.text = isRus
                ? "Не хватает <b>" + (cost - coin) + "</b> монет.\n" +
                    "Посмотреть рекламу и получить <b>" + reward + "</b> монет?"
                : "Not enough <b>" + (cost - coin) + "</b> coins.\n" +
                    "View ads and get <b>" + reward + "</b> coins?";
        }
        if (num == 2)
        {
            messageText.text = isRus
                ? "Купить выбранный элемент за <b>" + cost + "</b> монет?"
                : "Buy the selected item for <b>" + cost + "</b> coins?";
        }
        if(num == 3)
        {
            messageText.text = isRus
                ? "Продолжить игру за просмотр рекламы?"
                : "Continue the game for viewing ads?";
        }
    }
    void OnDisable()
    {
        isOpen = false;
        Time.timeScale = tempTimeScale;
        gameObject.SetActive(false);
    }
    public void BtnOk()
    {
        VSound.Click();
        // A purchase needs no ad, so it confirms at once.
        if (typePopup == 2)
        {
            eventOk.OnNext(true);
            return;
        }
        // The ad answers through getResult: a finished video confirms, any other answer closes.
        getResult.Where(x => x == Ads.ShowResult.Finished).Take(1).Subscribe(_ => eventOk.OnNext(true)).AddTo(disPopup);
        // Each branch handles at most one result.
        getResult.Where(x => x != Ads.ShowResult.Finished).Take(1).Subscribe(AdNotFinished).AddTo(disPopup);
        AdmobController.ShowRewardedVideo(getResult);
    }

    public void BtnNo()
    {
        VSound.Click();
        gameObject.SetActive(false);
        eventClose.OnNext(true);
    }

    /// <summary>
    /// Builds a full-screen overlay canvas with a dark image and a green label, then destroys it
    /// after 0.3 seconds.
    /// </summary>
    private void ShowTest()
    {
        GameObject cnvs = new GameObject();
        cnvs.AddComponent<Canvas>();
        cnvs.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;

        GameObject imgObj = new GameObject();
        imgObj.transform.SetParent(cnvs.transform);
        imgObj.AddComponent<Image>();
        imgObj.GetComponent<RectTransform>().anchorMin = Vector2.zero;
        imgObj.GetComponent<RectTransform>().anchorMax = Vector2.one;
        imgObj.transform.localPosition = Vector3.zero;
        imgObj.GetComponent<Image>().color = new Color(0, 0, 0, 0.9f);

        GameObject txtObj = new GameObject();
        txtObj.transform.SetParent(cnvs.transform);
        txtObj.AddComponent<Text>();
        txtObj.transform.localScale = Vector3.one;
        txtObj.transform.localPosition = Vector3.zero;
        txtObj.GetComponent<RectTransform>().anchorMin = Vector2.zero;
        txtObj.GetComponent<RectTransform>().anchorMax = Vector2.one;

        txtObj.GetComponent<Text>().font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        txtObj.GetComponent<Text>().text = "ADS SHOW";
        txtObj.GetComponent<Text>().fontSize = 50;
        txtObj.GetComponent<Text>().color = Color.green;
        txtObj.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;

        // MainThreadIgnoreTimeScale keeps the timer running while the popup holds Time.timeScale
        // at 0.
        Observable.Timer(System.TimeSpan.FromSeconds(0.3f), Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(_ =>
            {
                Destroy(cnvs);
            });
    }

    void Update()
    {
        // Escape hides the popup like a dismissal but raises no eventClose.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Receives any ad result other than Finished; hiding without eventOk means no reward is
    /// confirmed.
    /// </summary>
    void AdNotFinished(Ads.ShowResult x)
    {
        gameObject.SetActive(false);
    }
}
