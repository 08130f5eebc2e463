/*
 * Turns a shop button click into one of three confirmation flows for the cat in catCodeName. The
 * cost comes from Stats and is read once, in Start. A cost of -1 leads to a flow that publishes
 * buyWithAds, an affordable cost to one that publishes buyWithCoin, and a cost above the balance
 * to one that adds coinForAds coins. Each flow reacts only to the first eventOk, and its
 * subscription is disposed with VAdsPopup.disPopup.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Sirenix.OdinInspector;
using Ads;

public class CatButtonShop : MonoBehaviour
{
 
    public Text costText;
    public Text nameCatText;
    public Text soldText;
    public Image iconImage;
    public Image lockImage;
    public Image coinImage;
    public Button btn;
    public Cat.CodeName catCodeName;

    void Start ()
    {
        var cost = Stats.Inst.stats.cats.FirstOrDefault(v => v.codeName == catCodeName).cost;
        btn.onClick.AddListener(() => 
        {
            if (cost == -1)
            {
                VAdsPopup.Init(3, 0, 0, 0);
                VAdsPopup.eventOk.Take(1).Subscribe(_ =>
                {
                    MessageBroker.Default.Publish<MsgBase>(MsgBase.Create(this, MsgID.buyWithAds, catCodeName));
                }).AddTo(VAdsPopup.disPopup);
            }
            else
            {
                // A balance equal to the cost counts as affordable, e.g. 100 coins for a cost of
                // 100. The coins are deducted by the buyWithCoin subscriber, not here.
                if (Setting.Inst.coin.Value >= cost)
                {
                    VAdsPopup.Init(2, 0, cost, 0);
                    VAdsPopup.eventOk.Take(1).Subscribe(_ =>
                    {
                        MessageBroker.Default.Publish<MsgBase>(MsgBase.Create(this, MsgID.buyWithCoin, catCodeName));
                    }).AddTo(VAdsPopup.disPopup);
                }
                else
                {
                    VAdsPopup.Init(1, Stats.Inst.stats.coinForAds, cost, Setting.Inst.coin.Value);
                    VAdsPopup.eventOk.Take(1).Subscribe(_ =>
                    {
                            Setting.Inst.coin.Value += Stats.Inst.stats.coinForAds;
                            VSound.Play("coin");
                    }).AddTo(VAdsPopup.disPopup);
                }
            }
        });
    }
}
