/*
 * Builds one shop button per purchasable cat from Stats and refreshes the buttons when the shop
 * opens or a purchase message arrives. Purchases are recorded in PlayerPrefs under "cat_" plus the
 * code name. Opening the shop swaps the game music for the start music and sets Time.timeScale to
 * 0, and closing reverses both. Start builds the buttons before subscribing and then calls Close,
 * so the shop begins hidden with time running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Sirenix.OdinInspector;
using Ads;


public class ShopCat : MonoBehaviour
{
    static ShopCat inst;
    public GameObject shopObj;
    public Transform path;
    public GameObject catButtonPrefab;
    public List<CatButtonShop> catButtons;
    public bool isOpen = false;

    [Header("UI")]
    public List<Sprite> butonSprites;

    public static ShopCat Inst => inst ? inst : inst = FindObjectOfType<ShopCat>();

    void Start ()
    {
        SetStart();
        Rx();
		Close(); 
	}
    
    void SetStart()
    {
        var stats = Stats.Inst.stats;
        // Clearing the container and the list first keeps buttons from doubling if the build runs
        // again.
        path.DestroyAllChild();
        catButtons.Clear();
        for (int i=0; i<stats.cats.Count; i++)
        {
            var _catSet = stats.cats[i];
            // Cats with cost 0 get no button. A negative cost, such as the -1 that CatButtonShop
            // routes to the ad flow, gets a button with no price or coin icon and sprite index 1.
            if (_catSet.cost == 0)
                continue;
            var p = catButtonPrefab.SpawnObj(path, Vector3.zero, Vector3.one, true);
            var cat = p.GetComponent<CatButtonShop>();

            cat.nameCatText.text = Setting.Inst.isRU ? _catSet.ruName : _catSet.enName;
            cat.catCodeName = _catSet.codeName;

            // The icon stays as it is in the prefab when no cat prefab matches the code name.
            var sprite = GameCollections.Inst.catPrefabs.FirstOrDefault(v => v.codeCatName == cat.catCodeName)?.inShopSprite;
            if (sprite != null)
            {
                cat.iconImage.sprite = sprite;
            }
            
            bool isPay = _catSet.cost > 0;
            if (isPay)
            {
                cat.costText.text = _catSet.cost.ToString();
            }
            cat.costText.gameObject.SetActive(isPay);
            cat.coinImage.gameObject.SetActive(isPay);
            
            cat.lockImage.gameObject.SetActive(false);
            cat.btn.image.sprite = butonSprites[isPay ? 0 : 1];
            cat.soldText.gameObject.SetActive(false);
            cat.btn.image.enabled = true;

            catButtons.Add(cat);
        }
    }
    void Rx()
    {
        VButton.onClick.Where(x => x.nameObject == "shop").Subscribe(_ => { Open(); }).AddTo(this);
        VButton.onClick.Where(x => x.nameObject == "shop_close").Subscribe(_ => { Close(); }).AddTo(this);

        MessageBroker.Default.Receive<MsgBase>().Where(msg => msg.id == MsgID.buyWithAds).Subscribe(msg =>
        {
            var codeName = (Cat.CodeName)msg.data;
            PlayerPrefs.SetInt("cat_" + codeName, 0);
            Show();
            VSound.Play("buy");
        }).AddTo(this);
        MessageBroker.Default.Receive<MsgBase>().Where(msg => msg.id == MsgID.buyWithCoin).Subscribe(msg =>
        {
            var codeName = (Cat.CodeName)msg.data;
            var cost = Stats.Inst.stats.cats.FirstOrDefault(v => v.codeName == codeName).cost;

            // The cost is looked up again here and subtracted. CatButtonShop publishes this
            // message only after checking that the balance covers it.
            Setting.Inst.coin.Value -= cost;
            PlayerPrefs.SetInt("cat_" + codeName, 0);
            Show();
            VSound.Play("buy");
        }).AddTo(this);
    }

    void Show()
    {
        for (int i = 0; i < catButtons.Count; i++)
        {
            var catBut = catButtons[i];
            var isPay = Stats.Inst.stats.cats.FirstOrDefault(v => v.codeName == catBut.catCodeName)?.cost > 0;
            // A stored 1 counts as sold. Any other value, including the 0 written on purchase and
            // the default for a missing key, hides the sold label and the button image and makes
            // the button non-interactive.
            var isSold = PlayerPrefs.GetInt("cat_" + catBut.catCodeName, 0) == 1;
            if (!isSold)
            {
                catBut.soldText.gameObject.SetActive(false);
                catBut.btn.image.enabled = false;
                catBut.btn.interactable = false;
            }
            catBut.costText.gameObject.SetActive(isSold && isPay);
            catBut.coinImage.gameObject.SetActive(isSold && isPay);
            
            catBut.lockImage.gameObject.SetActive(false);
            catBut.btn.image.sprite = butonSprites[isPay ? 0 : 1];
        }
    }

    public void Open()
    {
        shopObj.SetActive(true);

        Show();

        VSound.Play("popup");
        isOpen = true;

        if (!VSound.IsPlaying("music_start"))
        {
            VSound.Play("music_start", true).isMusic = true;
        }
        VSound.Pause("music_play");

        // A time scale of 0 pauses scaled game time, such as WaitForSeconds and default tweens,
        // while the shop is open.
        Time.timeScale = 0f;

        AdmobController.SceneLoading();
    }
    public void Close()
    {
        shopObj.SetActive(false);

        isOpen = false;
        if (!VSound.IsPlaying("music_play"))
        {
            VSound.Play("music_play", true).isMusic = true;
        }
        VSound.Pause("music_start");

        Time.timeScale = 1f;
    }
}
