/*
 * Plays the example game end to end through the PlayTest base. Each test opens the Game scene with
 * OpenGame, sometimes after SaveRoom has written a room under the "data" PlayerPrefs key. It then
 * drives the game with Run commands and Program.Wait and asserts on the shared singletons and on
 * scene objects found by name. CatOn looks a cat up by place number, and BringCatIn chains the
 * bell, the door click and a drag to reach a room of two cats. Pointer x values match place
 * positions as the tests use them: place 0 at x -3, 1 at -1, 3 at 3, and the door cat at 6.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's jobs, played through the example's Main and Game scenes.
/// </summary>
public class GameTests : PlayTest
{
    /// <summary>
    /// Read anew on each use, so after a scene reload or Program.Start it gives the current
    /// GameCollections list.
    /// </summary>
    static List<Cat> Cats => GameCollections.Inst.cats;

    static Cat CatOn(int place)
    {
        // Gives null when the place is free, and skips cats that have no placeCat.
        return Cats.FirstOrDefault(c => c.placeCat != null && c.placeCat.num == place);
    }

    /// <summary>
    /// Starts from a saved room: each cat as (code, id, place).
    /// </summary>
    static void SaveRoom(params (Cat.CodeName code, int id, int place)[] cats)
    {
        // Must run before OpenGame so that the Game scene restores this room. The place may be
        // DOOR_PLACE_NUM and the id may be -1, as RestoreDropsDoorCatsAndCatsWithoutAnId needs.
        var ds = new DataSave { catList = cats.Select(c => new DataSave.CatData(c.code, c.id, c.place)).ToList() };
        PlayerPrefsSerializer.Save("data", ds);
    }

    /// <summary>
    /// Waits for the bell, opens the door and drags the door cat to the place at x, 0.
    /// </summary>
    static Cat BringCatIn(float x)
    {
        // Waits just past the current timer so that the door button is showing when it is clicked.
        Program.Wait(CatManager.Inst.spawnCatTimer + 0.1f);
        Run("click door_button", "wait 0.3");
        // Taken before the drag, while the cat still sits on the door place; after the drop this
        // lookup would no longer find it.
        var cat = CatOn(GameCollections.DOOR_PLACE_NUM);
        // Pressing at x 6 grabs the door cat, and releasing at x drops it on that place, e.g. x -1
        // for place 1.
        Run("down 6 0.5", "drag " + x + " 0.5", "up " + x + " 0.5", "wait 0.3");
        return cat;
    }

    [Fact]
    public void NewGameGivesOneFreeCatOnPlaceThree()
    {
        OpenGame();

        // A new game has one cat on place 3 that costs 0 in Stats. It sets the cat_boss and
        // cat_tiger keys to 1, which purchases in ShopTests turn to 0, and gives bandit no key.
        var cat = Assert.Single(Cats);
        Assert.Equal(3, cat.placeCat.num);
        Assert.Equal(0, Stats.Inst.stats.cats.First(c => c.codeName == cat.codeCatName).cost);
        Assert.True(PlayerPrefs.HasKey("data"));
        Assert.Equal(1, PlayerPrefs.GetInt("cat_boss"));
        Assert.Equal(1, PlayerPrefs.GetInt("cat_tiger"));
        Assert.False(PlayerPrefs.HasKey("cat_bandit"));
        Assert.Equal("0", Find<Text>("coin").text);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void DoorRingsAfterItsTimeAndLetsACatIn()
    {
        OpenGame();
        var door = Find<Door>("door");
        // Place numbers need not follow the list: the door cat takes the first free place, not
        // the place numbered by its index.
        var places = GameCollections.Inst.places;
        (places[0].num, places[3].num) = (3, 0);

        // The bell is checked on both sides of spawnCatTimer: 0.1 s early the button is hidden,
        // 0.2 s later it shows.
        Program.Wait(CatManager.Inst.spawnCatTimer - 0.1f);
        Assert.False(door.doorBtn.gameObject.activeSelf);
        Program.Wait(0.3f);
        Assert.True(door.doorBtn.gameObject.activeSelf);

        Run("click door_button", "wait 0.4");
        Assert.False(door.doorBtn.gameObject.activeSelf);
        // After the click the door shows door_4, doorState is 2, a cat waits on the door place and
        // isCanGoTimer stays off until that cat is dragged in.
        Assert.Equal("door_4", door.doorImage.sprite.name);
        Assert.Equal(2, CatManager.Inst.doorState.Value);
        Assert.NotNull(CatOn(GameCollections.DOOR_PLACE_NUM));
        // CatOn searches by num, so after the swap the cat found on place 0 must be the one held
        // by places[3].
        Assert.Same(CatOn(0), places[3].cat);
        Assert.False(CatManager.Inst.isCanGoTimer);
    }

    [Fact]
    public void DoorCatDraggedInClosesTheDoorAndRestartsTheTimer()
    {
        OpenGame();
        Program.Wait(15.1f);
        Run("click door_button", "wait 0.3");
        var indicator = Find<PlaceIndicator>("place_indicator");

        // Only free places take the door cat: place 3 is taken.
        Run("down 6 0.5", "drag 3 0.5", "wait 0.3");
        Assert.False(CatsController.Inst.isCanPlaceCat.Value);
        Assert.Equal(1, indicator.canvasGroup.alpha);
        Run("drag -1 0.5", "wait 0.3");
        Assert.True(CatsController.Inst.isCanPlaceCat.Value);
        Assert.Equal(Vector3.one, indicator.yesNoImage[1].transform.localScale);

        Run("up -1 0.5", "wait 0.4");
        // Dropping on place 1 hides the indicator, closes the door (state 0, door_0), restarts the
        // timer and raises the count to two.
        Assert.Equal(1, CatOn(1).placeCat.num);
        Assert.Equal(0, indicator.canvasGroup.alpha);
        Assert.Equal(0, CatManager.Inst.doorState.Value);
        Assert.Equal("door_0", Find<Door>("door").doorImage.sprite.name);
        Assert.True(CatManager.Inst.isCanGoTimer);
        Assert.Equal(2, Find<CatCountIndicator>("count_indicator").count.Value);
    }

    [Fact]
    public void RoomCatDroppedOnAnotherSwapsPlacesAndFarAwayGoesBack()
    {
        OpenGame();
        var first = CatOn(3);
        var second = BringCatIn(-1);

        // Dropping the place-1 cat on the taken place 3 swaps the two, and the first cat ends up
        // at x -1.
        Run("down -1 0.5", "drag 3 0.5", "up 3 0.5", "wait 0.3");
        Assert.Same(second, CatOn(3));
        Assert.Same(first, CatOn(1));
        Assert.Equal(new Vector3(-1, 0, 0), first.transform.position);

        // Once let go, the cat heads back at once: its drag tween no longer pulls it away.
        Run("down 3 0.5", "drag 10 10");
        // Measured after the drag to x 10 but before release, and again right after up with no
        // wait between. The distance must already have shrunk.
        var released = Vector3.Distance(second.transform.position, new Vector3(3, 0, 0));
        Run("up 10 10");
        Assert.True(Vector3.Distance(second.transform.position, new Vector3(3, 0, 0)) < released);
        Run("wait 0.3");
        // Released far from any place, the cat settles back on place 3.
        Assert.Same(second, CatOn(3));
        Assert.Equal(new Vector3(3, 0, 0), second.transform.position);
    }

    [Fact]
    public void TappedCatDancesAndEarnsACoin()
    {
        OpenGame();
        var cat = CatOn(3);

        // A tap is a down and up on one spot; state 1 goes with the dance animation.
        Run("down 3 0.5", "up 3 0.5");
        Assert.Equal(1, cat.state.Value);
        Assert.Equal("dance", cat.armature.animation.lastAnimationName);

        // Just after the cat's danceTime from Stats it is back in state 0, the coin text reads 1
        // and a coin_show image is active.
        Program.Wait(Stats.Inst.stats.cats.First(c => c.codeName == cat.codeCatName).danceTime + 0.1f);
        Assert.Equal(0, cat.state.Value);
        Assert.Equal("1", Find<Text>("coin").text);
        Assert.Contains(Find<CoinShow>("coin_show").imgs, i => i.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(Cat.CodeName.boss, 2)]
    [InlineData(Cat.CodeName.tiger, 3)]
    public void DanceCoinsDependOnTheCatsKind(Cat.CodeName code, int coins)
    {
        SaveRoom((code, 0, 0));
        OpenGame();

        // The only cat sits on place 0 at x -3. The 5.1 s wait is taken to outlast either dance,
        // and the coins then differ by kind: 2 for boss, 3 for tiger.
        Run("down -3 0.5", "up -3 0.5");
        Program.Wait(5.1f);

        Assert.Equal(coins, Setting.Inst.coin.Value);
    }

    [Fact]
    public void IdleCatWarnsThenLeavesUnlessHeld()
    {
        SaveRoom((Cat.CodeName.bandit, 0, 0), (Cat.CodeName.bird, 1, 1));
        OpenGame();
        var held = CatOn(0);
        var left = CatOn(1);

        // Left alone for 15.2 s, the cat reaches state 2, and 2.4 s later its alpha is below 1.
        Program.Wait(15.2f);
        Assert.Equal(2, left.state.Value);
        Program.Wait(2.4f);
        Assert.True(left.canvasGroup.alpha < 1);

        // Pressing without releasing holds the place-0 cat. Three seconds later the other cat is
        // destroyed, as Unity's bool test on an object reports, while the held one remains.
        Run("down -3 0.5");
        Program.Wait(3);
        Assert.False(left);
        Assert.True(held);
        // Releasing far away puts the held cat back in state 0.
        Run("up 10 10");
        Assert.Equal(0, held.state.Value);
    }

    [Fact]
    public void WarnedCatTappedToDanceStopsBlinking()
    {
        OpenGame();
        var cat = CatOn(3);
        Program.Wait(15.2f);
        Assert.Equal(2, cat.state.Value);

        // A dance replaces the warning: state 1 with alpha back at 1.
        Run("down 3 0.5", "up 3 0.5", "wait 0.2");
        Assert.Equal(1, cat.state.Value);
        Assert.Equal(1, cat.canvasGroup.alpha);
    }

    [Fact]
    public void FreedPlaceInAFullRoomRearmsTheDoor()
    {
        SaveRoom(Enumerable.Range(0, 8).Select(i => (Cat.CodeName.bandit, i, i)).ToArray());
        OpenGame();
        // Eight saved cats on places 0 to 7 leave isCanGoTimer off.
        Assert.False(CatManager.Inst.isCanGoTimer);

        // The others dance, so only the cat on place 0 leaves.
        Program.Wait(12);
        // Place i is tapped at x = -3 + 2 * (i % 4), with y 0.5 for i < 4 and -2.5 otherwise; e.g.
        // i = 5 taps (-1, -2.5).
        for (int i = 1; i < 8; i++)
            Run("down " + (-3 + 2 * (i % 4)) + " " + (i < 4 ? 0.5 : -2.5), "up " + (-3 + 2 * (i % 4)) + " " + (i < 4 ? 0.5 : -2.5));
        Program.Wait(8.5f);

        Assert.Equal(7, Cats.Count);
        Assert.True(CatManager.Inst.isCanGoTimer);
        // The rearmed spawnCatTimer must lie between 104 and 105, that is 7 * 15 less up to one
        // second.
        Assert.InRange(CatManager.Inst.spawnCatTimer, 7 * 15 - 1, 7 * 15);
    }

    [Fact]
    public void LastCatLeavingLosesAndRestartBeginsANewGame()
    {
        OpenGame();
        // With no tap, the lone cat leaves within 20.2 s.
        Program.Wait(20.2f);

        Assert.Empty(Cats);
        Assert.True(Find<CanvasGroup>("lose").gameObject.activeSelf);
        // Losing deletes the save and sets timeScale to 0.
        Assert.False(PlayerPrefs.HasKey("data"));
        Assert.Equal(0, Time.timeScale);

        // Restart brings back a single cat and timeScale 1.
        Run("click restart", "wait 0.1");
        Assert.Single(Cats);
        Assert.False(Find<CanvasGroup>("lose").gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ShopOpensAfterTheStartAnimationAndPausesTheGame()
    {
        OpenGame();
        var shopButton = VButton.GetButton("shop").gameObject;
        // The shop button is hidden at first and shows within 1.1 s.
        Assert.False(shopButton.activeSelf);
        Program.Wait(1.1f);
        Assert.True(shopButton.activeSelf);

        Run("click shop");
        var shop = ShopCat.Inst;
        Assert.True(shop.shopObj.activeSelf);
        Assert.Equal(0, Time.timeScale);
        // The shop has fifteen buttons. Boss shows the cost 50 while tiger's cost text is hidden;
        // music_start keeps playing until close starts music_play.
        Assert.Equal(15, shop.catButtons.Count);
        var boss = shop.catButtons.First(b => b.catCodeName == Cat.CodeName.boss);
        Assert.Equal("50", boss.costText.text);
        Assert.True(boss.costText.gameObject.activeSelf);
        Assert.False(shop.catButtons.First(b => b.catCodeName == Cat.CodeName.tiger).costText.gameObject.activeSelf);
        Assert.True(VSound.IsPlaying("music_start"));
        Assert.False(VSound.IsPlaying("music_play"));

        Run("click shop_close");
        Assert.False(shop.shopObj.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.True(VSound.IsPlaying("music_play"));
    }

    [Fact]
    public void EscapeSavesAndReturnsToMainAndBackButtonToo()
    {
        OpenGame();
        // The save is deleted first, so the HasKey check after escape proves that escape itself
        // saved.
        PlayerPrefs.DeleteKey("data");

        Run("key escape", "wait 0.1");
        Assert.Null(GameMode.Inst);
        // Main is back once its play button is found.
        Assert.NotNull(Find<Button>("play"));
        Assert.True(PlayerPrefs.HasKey("data"));

        OpenGame();
        Run("click back_gamemode", "wait 0.1");
        Assert.Null(GameMode.Inst);
    }

    [Fact]
    public void PauseSavesTheRoomAndTheNextStartRestoresIt()
    {
        // Cat 0 has left: the new cat takes the free id 0 and is restored with it.
        SaveRoom((Cat.CodeName.bandit, 1, 3));
        OpenGame();
        var second = BringCatIn(-1);
        // Coins are set directly to check that pause saves them.
        Setting.Inst.coin.Value = 7;
        Run("pause");

        // Starts the program again on the same PlayerPrefs file, like a new launch.
        Program.Start();
        OpenGame();

        Assert.Equal(2, Cats.Count);
        // The door cat dragged to place 1 comes back there with its id and kind.
        Assert.Equal(second.id, CatOn(1).id);
        Assert.Equal(second.codeCatName, CatOn(1).codeCatName);
        Assert.NotNull(CatOn(3));
        Assert.Equal("7", Find<Text>("coin").text);
    }

    [Fact]
    public void RestoreDropsDoorCatsAndCatsWithoutAnId()
    {
        SaveRoom((Cat.CodeName.bandit, 0, 3), (Cat.CodeName.bird, 1, GameCollections.DOOR_PLACE_NUM), (Cat.CodeName.candy, -1, 2));
        OpenGame();

        // Of three saved cats only bandit stays: bird sat on the door place and candy had id -1.
        Assert.Equal(Cat.CodeName.bandit, Assert.Single(Cats).codeCatName);
    }

    [Fact]
    public void LoadScreenOpensTheGameOnlyWhenTheBarIsFull()
    {
        // Escape from a lost game, with time stopped, starts Main with time running again.
        OpenGame();
        // Losing sets timeScale 0, and escape to Main must bring it back to 1.
        Run("wait 20.2", "key escape", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        // The bar fills on unscaled time all the same.
        Time.timeScale = 0;

        var bar = Find<LoadScreen>("load_screen").loadProgressImage;
        // One second in, the bar is at 0.5 to one decimal and Game isn't loaded yet; 1.1 s later
        // it is.
        Run("click play", "wait 1");
        Assert.Equal(0.5f, bar.fillAmount, 1);
        Assert.Null(GameMode.Inst);

        Program.Wait(1.1f);
        Assert.NotNull(GameMode.Inst);
    }

    [Fact]
    public void LoadScreenWithoutASceneHidesAfterItsTime()
    {
        // Load with no scene name and a time of 1 keeps the screen up at 0.5 s and hides it by 1.1
        // s.
        LoadScreen.Inst.Load("", 1);
        Program.Wait(0.5f);
        Assert.True(LoadScreen.Inst.gameObject.activeSelf);
        Program.Wait(0.6f);
        Assert.False(LoadScreen.Inst.gameObject.activeSelf);
    }

    [Fact]
    public void CountIndicatorFollowsCatsAndBouncesAFaceCrossingUpward()
    {
        SaveRoom(Enumerable.Range(0, 3).Select(i => (Cat.CodeName.bandit, i, i)).ToArray());
        OpenGame();
        var indicator = Find<CatCountIndicator>("count_indicator");
        var half = indicator.faces[0];
        // Three cats fill 3/8 of the bar, and the first face shows face0.5.
        Assert.Equal(3 / 8f, indicator.fillImage.fillAmount, 3);
        Assert.Equal("face0.5", half.img.sprite.name);

        // A short timer lets BringCatIn ring at once. The fourth cat, on place 3, makes 4/8 = 0.5
        // with the picker at x 0. The first face, crossed upward, shows face_happy while the next
        // stays face1.
        CatManager.Inst.spawnCatTimer = 0.1f;
        BringCatIn(3);
        Program.Wait(0.2f);
        Assert.Equal(0.5f, indicator.fillImage.fillAmount, 3);
        Assert.Equal(0f, indicator.pickerRect.anchoredPosition.x, 3);
        Assert.Equal("face_happy", half.img.sprite.name);
        Assert.Equal("face1", indicator.faces[1].img.sprite.name);
    }
}
