using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Example;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The project's components on objects in the loaded scene, and its calls as callers make them.
/// </summary>
public class ComponentTests : PlayTest
{
    /// <summary>
    /// A component on a new scene object, set up before Awake and OnEnable run.
    /// </summary>
    static T Add<T>(string name, Action<T> setup = null) where T : Component
    {
        var go = new GameObject(name);
        // Deactivating before AddComponent holds back Awake and OnEnable, so setup can fill the
        // fields the component reads when it starts.
        go.SetActive(false);
        var c = go.AddComponent<T>();
        setup?.Invoke(c);
        // Activation starts the component with the setup values in place. With no setup, it starts
        // on its field defaults.
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// What the action logs as errors.
    /// </summary>
    static string Errors(Action action)
    {
        // Console.Error is swapped for a StringWriter to collect the action's error output. The
        // finally puts the old writer back even when the action throws; in that case the exception
        // propagates and no log is returned.
        var old = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetError(old);
        }
        return log.ToString();
    }

    [Fact]
    public void SoundPlaysPooledClipsAndFollowsTheToggles()
    {
        var music = VSound.Play("music_play", true);
        // Marking the sound as music puts it under musicEnabled rather than soundEnabled, which
        // the mute asserts below expect.
        music.isMusic = true;
        var coin = VSound.Play("coin");
        Program.Wait(0.04f);
        Assert.Equal("coin", coin.source.clip.name);
        // The blank coin clip is 0 s long: it has played out; the looping music plays on.
        Assert.True(music.source.loop && music.source.isPlaying && !VSound.IsPlaying("coin"));
        // Playing a clip whose source has finished hands back the same VSound, not a new one.
        Assert.Same(coin, VSound.Play("coin"));
        VSound.Pause("music_play");
        Assert.False(VSound.IsPlaying("music_play"));
        // After 0.6 s the asserts expect the volume to have settled at 0.2, the last argument.
        VSound.VolumeFade("music_play", 0.5f, 1, 0.2f);
        Program.Wait(0.6f);
        Assert.Equal(0.2f, music.source.volume, 3);
        // Preferences are static and persisted, so the finally turns sound and music back on for
        // later cases even if an assert fails.
        try
        {
            VPreferences.soundEnabled.Value = false;
            Assert.True(coin.source.mute);
            Assert.False(music.source.mute);
            VPreferences.musicEnabled.Value = false;
            Assert.True(music.source.mute);
            // Camera and light exclude each other: switching one on switches the other off.
            VPreferences.cameraEnabled.Value = true;
            Assert.False(VPreferences.lightEnabled.Value);
            VPreferences.lightEnabled.Value = true;
            Assert.False(VPreferences.cameraEnabled.Value);
            var keys = new[] { "SoundEnabled", "MusicEnabled", "CameraEnabled", "LightEnabled" };
            // Each toggle is saved as 0 or 1 under its key, and the -1 default would reveal a
            // missing key. Here sound and music are off, camera was switched off by light, and
            // light is on, giving 0, 0, 0, 1.
            Assert.Equal(new[] { 0, 0, 0, 1 }, keys.Select(k => PlayerPrefs.GetInt(k, -1)));
        }
        finally
        {
            VPreferences.soundEnabled.Value = VPreferences.musicEnabled.Value = true;
        }
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData(true, true, 1)]   // a stopped source is taken again
    [InlineData(true, false, 3)]  // overlapping: new sources up to SOUND_MAX, then reuse
    [InlineData(false, false, 1)] // a clip played to its end frees its source
    public void SoundReusesSourcesUpToSoundMax(bool isLoop, bool stopEach, int sources)
    {
        for (int i = 0; i < 5; i++)
        {
            VSound.Play("coin", isLoop, false);
            if (stopEach)
                VSound.Stop("coin");
        }
        // The count includes inactive components, so it gives how many sources the five plays
        // made. Looping plays never finish, so they overlap up to three. The 0 s coin clip ends at
        // once, since isPlaying needs unscaledTime below Play's time plus 0, so its source is free
        // again.
        Assert.Equal(sources, Resources.FindObjectsOfTypeAll<VSound>().Count(v => v.name == "coin"));
    }

    [Theory]
    [InlineData("ru_RU.UTF-8", "Да", "Текст\n2", "Не хватает <b>30</b> монет.\nПосмотреть рекламу и получить <b>100</b> монет?", "Босс")]
    [InlineData("en_US.UTF-8", "Yes", "Text", "Not enough <b>30</b> coins.\nView ads and get <b>100</b> coins?", "Boss")]
    public void TextsFollowTheSystemLanguage(string lang, string yes, string label, string popup, string boss)
    {
        var old = Environment.GetEnvironmentVariable("LANG");
        Environment.SetEnvironmentVariable("LANG", lang);
        try
        {
            // Starting after LANG is set lets the language be picked from it.
            Program.Start();
            Assert.Equal(yes, LanguageController.GetString("yes"));
            // An unknown key comes back as the key itself.
            Assert.Equal("no_such_key", LanguageController.GetString("no_such_key"));
            var text = Add<LocalizeText>("label", l =>
            {
                l.gameObject.AddComponent<Text>().text = "Text";
                // In the Russian case the "[enter]" marker becomes a newline, giving "Текст\n2".
                // In the English case the Text keeps its own "Text".
                l.text_ru = "Текст[enter]2";
            }).GetComponent<Text>();
            Assert.Equal(label, text.text);
            OpenGame();
            // The expected message shows the 100 passed in and 30, which is 50 minus 20.
            VAdsPopup.Init(1, 100, 50, 20);
            Assert.Equal(popup, Find<Text>("message").text);
            Assert.Equal(boss, ShopCat.Inst.catButtons.First(b => b.catCodeName == Cat.CodeName.boss).nameCatText.text);
        }
        finally
        {
            // Passing null as the value deletes the variable, so an unset LANG stays unset.
            Environment.SetEnvironmentVariable("LANG", old);
        }
    }

    // BAnimaFade, BAnimaScale, BAnimaMove
    [Fact]
    public void BAnimaShowAndHide()
    {
        // With the game clock stopped, the fade and scale are still expected to finish within 0.6
        // s.
        Time.timeScale = 0;
        var fade = Add<BAnimaFade>("fade", f =>
        {
            f.canvasGroup = f.gameObject.AddComponent<CanvasGroup>();
            f.endValue = 1;
            f.timeAnima = 0.5f;
        });
        var scale = Add<BAnimaScale>("scale", s =>
        {
            s.isX = s.isY = true;
            s.endV2 = Vector2.one;
            s.timeAnima = 0.5f;
        });
        // Right after enabling, the fade starts from alpha 0.
        Assert.Equal(0, fade.canvasGroup.alpha);
        Program.Wait(0.6f);
        Assert.Equal(1, fade.canvasGroup.alpha);
        Assert.Equal(Vector3.one, scale.transform.localScale);

        Time.timeScale = 1;
        // A new object starts active. The asserts expect the move to keep it off until the move
        // ends and then switch it on.
        var after = new GameObject("after");
        var move = Add<BAnimaMove>("move", m =>
        {
            m.isX = true;
            m.startV2 = new Vector2(-4, 0);
            m.endV2 = new Vector2(4, 0);
            m.timeAnima = 0.5f;
            m.endAnimationOnObjList.Add(after);
        });
        Program.Wait(0.26f);
        // At 0.26 s of a 0.5 s move from -4 to 4, x is near the midpoint 0. The range allows for
        // easing.
        Assert.InRange(move.rect.anchoredPosition.x, -1, 1);
        Assert.False(after.activeSelf);
        fade.Hide();
        scale.Hide();
        Program.Wait(0.3f);
        // By 0.56 s the move has reached its end value.
        Assert.Equal(4, move.rect.anchoredPosition.x, 3);
        Assert.True(after.activeSelf);
        Program.Wait(0.3f);
        Assert.Equal(0, fade.canvasGroup.alpha);
        // Only x and y were animated, so Hide shrinks them to 0 and leaves z at 1.
        Assert.Equal(new Vector3(0, 0, 1), scale.transform.localScale);
        // Hide is expected to deactivate both objects once they have faded or shrunk.
        Assert.False(fade.gameObject.activeSelf || scale.gameObject.activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    // HandUpDance, LightLineAnimation, TVAnimation, VAnimator
    [Fact]
    public void LoopingAnimationsRunTheirCycles()
    {
        var hand = Add<HandUpDance>("hand", h =>
        {
            h.cycleTimeRange = new Vector2(1, 1);
            h.rangeMoveYV2 = new Vector2(2, 2);
            // Equal range ends and a linear ease make the cycle exact: y is expected to reach 2 at
            // 0.5 s and return to about 0 at 1 s.
            h.animationEase = Ease.Linear;
        });
        var lines = Enumerable.Range(0, 2).Select(i => new GameObject("line" + i).AddComponent<Image>()).ToList();
        Add<LightLineAnimation>("lights", l =>
        {
            l.lightLines.AddRange(lines);
            l.timeCycle = 1;
            l.timeFlash = 0.25f;
        });
        var sprites = new List<Sprite> { new Sprite { name = "a" }, new Sprite { name = "b" } };
        var tv = Add<TVAnimation>("tv", t =>
        {
            t.gameObject.AddComponent<Image>();
            t.sprites.AddRange(sprites);
            t.timeChangeSprite = 0.1f;
        });
        var frames = Add<VAnimator>("frames", a =>
        {
            a.gameObject.AddComponent<Image>();
            a.loopCount = 2;
            a.frameList.AddRange(sprites.Select(s => new VAnimator.Frame { sprite = s, timeMin = 0.1f, timeMax = 0.1f }));
        });
        Assert.True(lines[0].gameObject.activeSelf);
        Assert.False(lines[1].gameObject.activeSelf);
        // Waits below add up to 0.16, 0.26, 0.50, 0.70 and 1.02 s. The frames animator shows "b"
        // by 0.16 s, fades at 0.5 s and is off at 0.7 s. The first light line is bright at 0.26 s,
        // off at 0.7 s and on again at 1.02 s.
        Assert.Equal("a", frames.image.sprite.name);

        var shown = new HashSet<Sprite>();
        for (int i = 0; i < 8; i++)
        {
            Program.Wait(0.02f);
            shown.Add(tv.img.sprite);
        }
        Assert.Equal("b", frames.image.sprite.name);
        Program.Wait(0.1f);
        Assert.InRange(lines[0].color.a, 0.9f, 1);
        Program.Wait(0.24f);
        Assert.InRange(hand.rect.anchoredPosition.y, 1.9f, 2);
        Assert.InRange(frames.image.color.a, 0.1f, 0.9f);
        Program.Wait(0.2f);
        Assert.False(frames.gameObject.activeSelf);
        Assert.False(lines[0].gameObject.activeSelf);
        Program.Wait(0.32f);
        Assert.InRange(hand.rect.anchoredPosition.y, 0, 0.2f);
        Assert.True(lines[0].gameObject.activeSelf);
        for (int i = 0; i < 12; i++)
        {
            Program.Wait(0.02f);
            shown.Add(tv.img.sprite);
        }
        // Across both sampling runs the TV showed both sprites.
        Assert.Equal(sprites, shown.OrderBy(s => s.name));
        // The TV image is expected to carry a slight tint, with each channel between 0.85 and
        // 0.99.
        Assert.InRange(Math.Min(tv.img.color.r, Math.Min(tv.img.color.g, tv.img.color.b)), 0.85f, 0.99f);
        Assert.Empty(Engine.exceptions);
    }

    static VStateAnimator MakeStates(string name)
    {
        // State x has position x, z rotation x degrees and scale 1 + x/10, so the three states sit
        // at 0, 10 and 20. For example, x 12.5 gives scale 2.25.
        VStateAnimator.State State(float x) => new VStateAnimator.State(new Vector3(x, 0, 0), new Vector3(0, 0, x), Vector3.one * (1 + x / 10));
        return Add<VStateAnimator>(name, s =>
        {
            s.nameObj = name;
            s.stateList.AddRange(new[] { State(0), State(10), State(20) });
        });
    }

    // VStateAnimator by name
    [Fact]
    public void StateAnimatorPlaysAndSetsByName()
    {
        // A prefab asset of the same name, listed first, is not a scene animator.
        var prefab = new GameObject("door_prefab");
        // Marking as asset makes the prefab a non-scene object, and isScene false marks its
        // animator the same way.
        Engine.MarkAsset(prefab);
        var asset = prefab.AddComponent<VStateAnimator>();
        asset.nameObj = "door";
        asset.isScene = false;
        var door = MakeStates("door");
        var off = MakeStates("door");
        off.gameObject.SetActive(false);
        // The lookup skips both the asset and the inactive "door" and returns the active scene
        // animator.
        Assert.Same(door, VStateAnimator.FindAnimator("door"));
        Assert.Null(VStateAnimator.FindAnimator("none"));
        VStateAnimator.PlayAnima("door", 1, 0, 1.5f);
        Program.Wait(0.5f);
        // The asserts expect x between 7 and 8 after 0.5 s and exactly 15 after 1.1 s, which is
        // state value 1.5 between states 1 and 2.
        Assert.InRange(door.transform.localPosition.x, 7, 8);
        Program.Wait(0.6f);
        Assert.Equal(15, door.transform.localPosition.x, 3);
        VStateAnimator.SetStateValue("door", 0.5f);
        Assert.Equal(5, door.transform.localPosition.x, 3);
        // The inactive animator with the same name is left at 0.
        Assert.Equal(0, off.stateValue.Value);
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData(1.25f, 12.5f)] // 0.75 of state 1 and 0.25 of state 2
    [InlineData(-0.5f, 10f)]   // below 0: ignored
    [InlineData(2f, 20f)]      // the last index (Count - 1): the last state
    public void StateAnimatorBlendsNeighbourStates(float value, float x)
    {
        var anim = MakeStates("lid");
        // Setting 1 first gives a known starting pose. The -0.5 case then shows that an ignored
        // value leaves x at state 1's 10.
        anim.stateValue.Value = 1;
        anim.stateValue.Value = value;
        Assert.Equal(x, anim.transform.localPosition.x, 3);
        Assert.Equal(x, anim.transform.localRotation.eulerAngles.z, 2);
        Assert.Equal(1 + x / 10, anim.transform.localScale.x, 3);
    }

    // DownPushText, Vfps, VToast
    [Fact]
    public void PushTextFpsAndToast()
    {
        var btn = new GameObject("btn");
        btn.AddComponent<Button>();
        var push = Add<DownPushText>("label", d =>
        {
            d.transform.SetParent(btn.transform);
            d.pushY = -5;
        });
        // Sends one pointer event of the given kind to the button and reads the label's resulting
        // height.
        float Y(string kind)
        {
            Engine.Pointer(btn, kind, Vector2.zero);
            return push.transform.localPosition.y;
        }
        // Down pushes the label to -5 and exit lifts it back. Enter while still pressed pushes it
        // again, up lifts it, and enter after release leaves it at 0.
        Assert.Equal(new[] { -5f, 0, -5, 0, 0 }, new[] { "down", "exit", "enter", "up", "enter" }.Select(Y));

        var fps = Add<Vfps>("fps", f => f.gameObject.AddComponent<Text>()).GetComponent<Text>();
        // With no VToast in the scene, Show logs an error naming the toast.
        Assert.Contains("toast", Errors(() => VToast.Show("lost")));
        // Built without Add, the toast starts active; after one frame it is expected to have
        // hidden itself.
        var toast = new GameObject("toast");
        var group = toast.AddComponent<CanvasGroup>();
        toast.AddComponent<VToast>();
        var text = new GameObject("toast_text").AddComponent<Text>();
        text.transform.SetParent(toast.transform);
        Program.Wait(0.02f);
        Assert.False(toast.activeSelf);
        VToast.Show("Saved");
        Program.Wait(0.3f);
        Assert.True(toast.activeSelf);
        Assert.Equal(1, group.alpha);
        Assert.Equal("Saved", text.text);
        Program.Wait(1);
        // A second after showing, the toast has faded out.
        Assert.Equal(0, group.alpha);
        // The counter is expected to read about 50 frames a second on the simulated clock.
        Assert.InRange(int.Parse(fps.text), 45, 55);
        Assert.Empty(Engine.exceptions);
    }

    static VPool MakePool(float autoClear, bool notDestroy = false)
    {
        var prefab = new GameObject("bullet");
        // Marking the prefab as an asset keeps it out of the scene, so only pool copies count as
        // items.
        Engine.MarkAsset(prefab);
        prefab.AddComponent<VPoolItem>().isNotDestroy = notDestroy;
        return Add<VPool>("pool", p =>
        {
            p.timeAutoClearPool = autoClear;
            p.poolSetupList.Add(new VPool.Pool { name = "bullet", prefab = prefab, parent = p.transform, items = new List<VPoolItem>() });
        });
    }

    [Fact]
    public void PoolsHandOutAndTakeBackItems()
    {
        // Auto clear 0 turns off timed clearing for this case.
        var pool = MakePool(0);
        var a = VPool.GetItem("bullet");
        var b = VPool.GetItem("bullet");
        Assert.NotSame(a, b);
        Assert.Equal("bullet", a.nameItem);
        Assert.Same(pool.transform, a.transform.parent);
        Assert.Null(VPool.GetItem("none"));
        a.gameObject.SetActive(false);
        // Deactivating an item returns it to the pool: GetItem hands the inactive item out again
        // and reactivates it.
        Assert.Same(a, VPool.GetItem("bullet"));
        Assert.True(a.gameObject.activeSelf);
        var bObj = b.gameObject;
        b.DestroyItem();
        Program.Wait(0.02f);
        // Assert.False on a Unity object uses its bool conversion, which turns false once the
        // object is destroyed. The destroy lands after a frame.
        Assert.False(bObj);
        Assert.Equal(new[] { a }, VPool.poolList[0].items);
        var aObj = a.gameObject;
        VPool.ClearAllPool();
        Program.Wait(0.02f);
        Assert.False(aObj);
        Assert.Empty(VPool.poolList[0].items);

        // The pool's single child starts inactive.
        var simple = Add<VSimplePool>("simple", s =>
        {
            s.namePool = "stars";
            var star = new GameObject("star");
            star.transform.SetParent(s.transform);
            star.SetActive(false);
        });
        var first = VSimplePool.Take("stars");
        Assert.Equal("star", first.name);
        Assert.False(first.activeSelf);
        // Take with true reuses the still-inactive first child and activates it.
        Assert.Same(first, VSimplePool.Take("stars", true));
        Assert.True(first.activeSelf);
        // With every child active, Take makes a new object under the pool.
        var second = VSimplePool.Take("stars", true);
        Assert.NotSame(first, second);
        Assert.True(second.activeSelf);
        Assert.Same(simple.transform, second.transform.parent);
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData(5f, false, 1f, true)]   // unused for 9 s at the 10 s tick
    [InlineData(5f, false, 7f, false)]  // released 3 s before the tick
    [InlineData(5f, false, -1f, false)] // still in use
    [InlineData(5f, true, 1f, false)]   // isNotDestroy
    [InlineData(0f, false, 1f, false)]  // no auto clear
    public void PoolAutoClearsItemsUnusedLongEnough(float autoClear, bool notDestroy, float releaseAt, bool removed)
    {
        MakePool(autoClear, notDestroy);
        var item = VPool.GetItem("bullet");
        if (releaseAt >= 0)
        {
            Program.Wait(releaseAt);
            item.gameObject.SetActive(false);
        }
        // The total wait is always 10.5 s, just past the 10 s tick. Released at 1 s, the item is
        // unused for 9 s, over the 5 s limit; released at 7 s, it is unused for only 3 s.
        Program.Wait(10.5f - Math.Max(releaseAt, 0));
        Assert.Equal(removed, !item);
        Assert.Equal(removed ? 0 : 1, VPool.poolList[0].items.Count);
    }

    [Fact]
    public void VLabWorksOnSceneObjects()
    {
        var root = new GameObject("root").transform;
        root.position = new Vector3(10, 0, 0);
        var kids = Enumerable.Range(0, 3).Select(i => new GameObject("kid" + i).transform).ToList();
        kids.ForEach(k => k.SetParent(root, false));
        // With root at x 10, kids 0 and 2 sit at world (10,0,0) and kid 1 at (12,0,5).
        kids[1].localPosition = new Vector3(2, 0, 5);
        kids[1].gameObject.SetActive(false);
        var deep = new GameObject("deep");
        deep.transform.SetParent(kids[1]);
        // The search reaches a grandchild under an inactive child.
        Assert.Same(deep, VLab.FindChildObj(root, "deep"));
        Assert.Null(VLab.FindChildObj(root, "none"));
        // Kid 1 can win only if z is left out of the distance: in x and y it is 0.5 from the
        // point, the others 2.5. With false the expected answer is null, so the inactive kid no
        // longer counts.
        Assert.Same(kids[1], VLab.NearestTransformToPoint(kids, new Vector3(12.5f, 0, 0), 1));
        Assert.Null(VLab.NearestTransformToPoint(kids, new Vector3(12.5f, 0, 0), 1, false));
        kids[2].SetAsFirstSibling();
        // The result is the list index, 2, of the transform that is now first among its siblings.
        Assert.Equal(2, VLab.FirstSubling(kids));

        var local = kids[0].gameObject.SpawnObj(root, new Vector3(1, 1, 0), Vector3.one * 2);
        var world = kids[0].gameObject.SpawnObj(root, new Vector3(1, 1, 0), Vector3.one, false);
        Assert.Equal(new Vector3(11, 1, 0), local.transform.position);
        Assert.Equal(Vector3.one * 2, local.transform.localScale);
        // With false the position is taken as world, so local is (1,1,0) minus root's (10,0,0).
        Assert.Equal(new Vector3(-9, 1, 0), world.transform.localPosition);
        kids[0].localPosition = Vector3.one;
        var reset = VLab.SpawnObj(kids[0].gameObject, root);
        // Without a position the spawn lands at local zero, even though the source object was
        // moved to one.
        Assert.Equal(Vector3.zero, reset.transform.localPosition);
        root.DestroyAllChild(kids[0].gameObject);
        Program.Wait(0.02f);
        // Every child except the one passed is destroyed, spawned copies included, and the
        // destroys land after a frame.
        Assert.Equal(new[] { kids[0] }, Enumerable.Range(0, root.childCount).Select(root.GetChild));

        var list = Enumerable.Range(0, 10).ToList();
        VLab.MixList(list);
        Assert.NotEqual(Enumerable.Range(0, 10), list);
        Assert.Equal(Enumerable.Range(0, 10), list.OrderBy(v => v));
        // Each order of three comes out as often as the others.
        var orders = Enumerable.Range(0, 27000).Select(_ =>
        {
            var three = new List<int> { 0, 1, 2 };
            VLab.MixList(three);
            return string.Concat(three);
        }).GroupBy(o => o).ToList();
        // 27000 shuffles of three give 4500 per order on average, with a standard deviation near
        // 61, so the 4300 to 4700 range is about ±3.3 deviations.
        Assert.Equal(6, orders.Count);
        Assert.All(orders, o => Assert.InRange(o.Count(), 4300, 4700));
        // A hundred draws are expected to cover all ten values, and an empty list yields null.
        Assert.Equal(list.ToHashSet(), Enumerable.Range(0, 100).Select(_ => list.RandomElement()).ToHashSet());
        Assert.Null(new List<string>().RandomElement());
        // Straight up is 90°, plus the 10 passed gives 100; pointing left gives 180.
        Assert.Equal(100, VLab.AngleForTwoPoint(new Vector2(0, 1), Vector2.zero, 10), 3);
        Assert.Equal(180, VLab.AngleForTwoPoint(new Vector2(-1, 0), Vector2.zero), 3);
        var flips = Enumerable.Range(0, 100).Select(_ => VLab.Rbool()).Count(b => b);
        // The range 30 to 70 is about four standard deviations either side of 50.
        Assert.InRange(flips, 30, 70);
        Assert.True(Enumerable.Range(0, 100).All(_ => VLab.Rbool(1) && !VLab.Rbool(0)));
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData("a| b |c", "a/b /c")] // leading spaces trimmed
    [InlineData("a|", "a")]           // a trailing empty piece is dropped
    [InlineData("", "")]              // empty source: nothing (an error logged)
    public void ParseStringSplits(string source, string pieces)
    {
        Assert.Equal(pieces, string.Join("/", VLab.ParseString(source)));
    }

    [Theory]
    [InlineData(125.7f, 0, "126")]
    [InlineData(125.7f, 1, "02:05")]
    [InlineData(125.7f, 2, "02:05:70")]
    public void TimeStringFormats(float time, int format, string text)
    {
        // 125.7 s rounds to 126, is 2 min 5 s as mm:ss, and adds 70 hundredths in the third
        // format.
        Assert.Equal(text, VLab.TimeString(time, format));
    }

    [Theory]
    [InlineData("a1.2.3", "1.2")]
    public void StringFloatKeepsTheLeadingNumber(string source, string number)
    {
        // Text before the first digit is dropped, and the number stops before a second dot.
        Assert.Equal(number, VLab.StringFloat(source));
    }

    [Fact]
    public void SerializerSavesAndLoadsADataSave()
    {
        var save = new DataSave { catList = new List<DataSave.CatData> { new DataSave.CatData(Cat.CodeName.boss, 3, 777), new DataSave.CatData(Cat.CodeName.bird, 4, 2) } };
        PlayerPrefsSerializer.Save("cats", save);
        foreach (var loaded in new[] { PlayerPrefsSerializer.Load("cats"), PlayerPrefsSerializer.Load<DataSave>("cats") })
        {
            // The constructor arguments land in codeName, catId and placeNum in that order.
            var cats = ((DataSave)loaded).catList.Select(c => (c.codeName, c.catId, c.placeNum));
            Assert.Equal(new[] { (Cat.CodeName.boss, 3, 777), (Cat.CodeName.bird, 4, 2) }, cats);
        }
        // An absent key loads as null through both overloads.
        Assert.Null(PlayerPrefsSerializer.Load("missing"));
        Assert.Null(PlayerPrefsSerializer.Load<DataSave>("missing"));
    }

    [Fact]
    public void RxTimersRunOnTheScaledClock()
    {
        var kept = new GameObject("kept").AddComponent<VAnimatorEvent>();
        var stopped = new GameObject("stopped").AddComponent<VAnimatorEvent>();
        var log = new List<string>();
        Rx.Timer(1).Subscribe(_ => log.Add("timer"));
        Rx.Timer(1, kept).Subscribe(_ => log.Add("kept"));
        Rx.Timer(1, stopped).Subscribe(_ => log.Add("stopped"));
        Rx.Interval(0.5).Subscribe(_ => log.Add("tick"));
        Time.timeScale = 0.5f;
        Program.Wait(1.2f);
        // At scale 0.5, 1.2 s of waiting is 0.6 s of game time, so only the 0.5 s interval has
        // fired.
        Assert.Equal(new[] { "tick" }, log);
        stopped.gameObject.SetActive(false);
        Program.Wait(1);
        // A further second brings game time to 1.1 s: both 1 s timers fire and the interval ticks
        // again. The timer bound to the deactivated object stays silent.
        Assert.Equal(new[] { "kept", "tick", "tick", "timer" }, log.OrderBy(s => s));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void SettingOpensLocksAndCostsItems()
    {
        OpenGame();
        var setting = Setting.Inst;
        Assert.True(setting.db.IsContains("cat_boss"));
        // Item keys are case-sensitive.
        Assert.False(setting.db.IsContains("Cat_boss"));
        Assert.False(setting.GetOpenItem("cat_boss"));
        Assert.True(setting.GetOpenItem("cat_bandit"));
        Assert.Equal(50, setting.GetCostItem("cat_boss"));
        // An unknown item costs 0 and logs an error naming it.
        Assert.Contains("cat_none", Errors(() => Assert.Equal(0, setting.GetCostItem("cat_none"))));
        setting.OnLockSaveItem("cat_boss");
        Assert.True(setting.GetOpenItem("cat_boss"));
        setting.OnLockSaveItem("cat_boss", false);
        Assert.False(setting.GetOpenItem("cat_boss"));
        setting.OnLockAllItem();
        Assert.True(setting.GetOpenItem("cat_boss"));

        // ClearPrefs is not public, so it is reached by reflection on the instance Stats.Inst
        // holds.
        var clear = typeof(StatsBase).GetMethod("ClearPrefs", BindingFlags.Instance | BindingFlags.NonPublic);
        clear.Invoke(Stats.Inst.stats, null);
        Assert.False(PlayerPrefs.HasKey("cat_boss") || PlayerPrefs.HasKey("version"));

        var events = new List<string>();
        // The using disposes the subscription after the one SendEvent, so later events don't reach
        // this list.
        using (VAnimatorEvent.eventAnima.Subscribe(events.Add))
            new GameObject("armature").AddComponent<VAnimatorEvent>().SendEvent("hit");
        Assert.Equal(new[] { "hit" }, events);
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData(AccountBase.AccountName.SelteMex, false, "StudioDelta")]
    [InlineData(AccountBase.AccountName.JalsaZo, true, "Studio+Bravo")] // not listed: the first, an error logged
    public void AccountsFallBackToTheFirst(AccountBase.AccountName name, bool unlisted, string value)
    {
        // CreateInstance applies the field defaults, so the accounts array starts with its default
        // entries.
        var ab = ScriptableObject.CreateInstance<AccountBase>();
        ab.accountName = name;
        if (unlisted)
            ab.accounts = ab.accounts.Skip(1).ToArray();
        AccountBase.Accounts found = null;
        // The result is captured in the lambda because Errors returns only the log.
        var log = Errors(() => found = ab.GetAccounts());
        Assert.Equal(value, found.value[1]);
        Assert.Equal(unlisted, log.Length > 0);
    }
}
