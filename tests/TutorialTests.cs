/*
 * Follows the two tutorials, whose progress is kept in the PlayerPrefs ints "tutorial" (read
 * through Step) and "tutorial_more". The tests check where the pointer trans stands at each step
 * and that each object is destroyed when done.
 */
using Example;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorials guiding a new player in the Game scene.
/// </summary>
public class TutorialTests : PlayTest
{
    static int Step => PlayerPrefs.GetInt("tutorial");

    [Fact]
    public void TutorialWalksANewPlayerThroughItsStepsAndIsThenRemoved()
    {
        OpenGame();
        var tutorial = Find<Tutorial>("tutorial");
        Run("wait 1.5");
        // The pointer starts on the free cat at x 3. Tapping it gives step 1, and after the bell
        // the pointer moves to the door button.
        Assert.Equal(new Vector3(3, 0, 0), tutorial.trans.position);

        Run("down 3 0.5", "up 3 0.5");
        Assert.Equal(1, Step);
        Program.Wait(CatManager.Inst.spawnCatTimer + 0.2f);
        Assert.Equal(Door.Inst.doorBtn.transform.position, tutorial.trans.position);

        Run("click door_button", "wait 0.3");
        Assert.Equal(2, Step);
        // Dragging the door cat to place 1 gives step 3.
        Run("down 6 0.5", "drag -1 0.5", "up -1 0.5", "wait 0.3");
        Assert.Equal(3, Step);

        Run("click ads", "click ok_ads", "wait 0.2");
        // With coins earned, the pointer moves to the shop. Opening and closing it keeps step 3;
        // Brush gives 5, cancelling falls back to 4, and confirming gives 6 and removes the
        // tutorial.
        Assert.Equal(VButton.GetButton("shop").transform.position, tutorial.trans.position);
        Run("click shop", "click shop_close");
        Assert.Equal(3, Step);
        Run("click shop", "click Brush");
        Assert.Equal(5, Step);
        Run("click no_ads");
        Assert.Equal(4, Step);
        Run("click Brush", "click ok_ads");
        Assert.Equal(6, Step);
        Run("wait 0.1");
        Assert.False(tutorial);

        Run("click shop_close", "click back_gamemode", "wait 0.1");
        OpenGame();
        Run("wait 1.5");
        // A later game doesn't show the tutorial again.
        Assert.Null(Object.FindObjectOfType<Tutorial>());
    }

    [Fact]
    public void TutorialMorePointsAtAWarnedCatAndAdvancesWhenItDances()
    {
        OpenGame();
        var more = Find<TutorialMore>("tutorial_more");
        var cat = GameCollections.Inst.cats[0];
        float danceTime = 0;

        for (int step = 1; step <= 3; step++)
        {
            // Each round waits for the last dance plus 15.2 s for a new warning. The pointer shows
            // on the cat, and a tap raises tutorial_more by one until it is destroyed after the
            // third.
            Program.Wait(danceTime + 15.2f);
            Assert.Equal(new Vector3(3, 0, 0), more.trans.position);
            Assert.Equal(1, more.canvasGroup.alpha);
            Run("down 3 0.5", "up 3 0.5");
            Assert.Equal(step, PlayerPrefs.GetInt("tutorial_more"));
            danceTime = cat.danceTimer;
        }
        Run("wait 0.1");
        Assert.False(more);
        Assert.True(cat);
    }
}
