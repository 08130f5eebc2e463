/*
 * Drives the Game scene's shop and ad popup by clicking named buttons. It checks coins in Setting,
 * the cat_* PlayerPrefs keys, CatManager's queueCatBuy and timeScale, which is 0 while the popup
 * is open.
 */
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// Purchases and rewards through the ad popup, played in the Game scene.
/// </summary>
public class ShopTests : PlayTest
{
    /// <summary>
    /// Searches inactive objects too, and skips prefab assets, whose scene has no name.
    /// </summary>
    static GameObject Popup => Resources.FindObjectsOfTypeAll<VAdsPopup>().First(p => p.gameObject.scene.name != null).gameObject;

    static CatButtonShop ShopButton(Cat.CodeName code)
    {
        return ShopCat.Inst.catButtons.First(b => b.catCodeName == code);
    }

    [Fact]
    public void AdsButtonGivesCoinsForAnAd()
    {
        OpenGame();

        // One ad from the ads button pays 100 coins.
        Run("click ads");
        Assert.True(Popup.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Run("click ok_ads");

        Assert.False(Popup.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(100, Setting.Inst.coin.Value);
    }

    [Fact]
    public void BuyingForCoinsUnlocksTheCatAndSendsItThroughTheDoor()
    {
        OpenGame();
        // Earns 100 coins and waits for the shop button; then the boss popup states its price of
        // 50.
        Run("click ads", "click ok_ads", "wait 1", "click shop", "click Boss");
        Assert.Contains("50", Popup.GetComponent<VAdsPopup>().messageText.text);

        Run("click ok_ads");
        // Confirming spends 50, sets cat_boss to 0 and queues boss for the door. It disables only
        // boss's button while joker's stays usable.
        Assert.Equal(50, Setting.Inst.coin.Value);
        Assert.Equal(0, PlayerPrefs.GetInt("cat_boss"));
        Assert.Equal(Cat.CodeName.boss, Assert.Single(CatManager.Inst.queueCatBuy));
        Assert.False(ShopButton(Cat.CodeName.boss).btn.interactable);
        Assert.True(ShopButton(Cat.CodeName.joker).btn.interactable);

        Run("click shop_close");
        // The next door cat is the queued boss.
        Program.Wait(CatManager.Inst.spawnCatTimer + 0.1f);
        Run("click door_button");
        Assert.Equal(Cat.CodeName.boss, GameCollections.Inst.cats.Last().codeCatName);
    }

    [Fact]
    public void TooFewCoinsOffersCoinsForAnAd()
    {
        OpenGame();
        // With 0 coins the boss popup offers an ad. Confirming adds 100 but neither unlocks nor
        // queues boss.
        Run("wait 1", "click shop", "click Boss");
        Assert.Contains("50", Popup.GetComponent<VAdsPopup>().messageText.text);

        Run("click ok_ads");
        Assert.Equal(100, Setting.Inst.coin.Value);
        Assert.Equal(1, PlayerPrefs.GetInt("cat_boss"));
        Assert.Empty(CatManager.Inst.queueCatBuy);
    }

    [Fact]
    public void AdCatIsUnlockedAndQueuedAfterItsAd()
    {
        OpenGame();
        Run("wait 1", "click shop", "click Tiger", "click ok_ads");

        // Tiger is paid for by the ad, so coins stay 0.
        Assert.Equal(0, PlayerPrefs.GetInt("cat_tiger"));
        Assert.Equal(Cat.CodeName.tiger, Assert.Single(CatManager.Inst.queueCatBuy));
        Assert.Equal(0, Setting.Inst.coin.Value);
    }

    [Theory]
    [InlineData("click no_ads")]
    [InlineData("key escape")]
    public void PopupCancelGivesNothingAndRestoresTime(string cancel)
    {
        OpenGame();
        Run("click ads", cancel);

        // Both cancel paths leave no popup active, no coins and time running.
        Assert.DoesNotContain(Resources.FindObjectsOfTypeAll<VAdsPopup>(), p => p.gameObject.activeInHierarchy);
        Assert.Equal(0, Setting.Inst.coin.Value);
        Assert.Equal(1, Time.timeScale);
    }
}
