/*
 * Runs one cat's behaviour. An IntReactiveProperty state picks the behaviour: 0 is idle, 1 is
 * dance, 2 is the leave warning and 3 is leaving. A per-frame coroutine counts down the dance and
 * leave timers and moves the state on. SetPlace swaps cats between places and keeps CatManager's
 * save entries in step. Progress is announced through MessageBroker messages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DragonBones;
using System.Linq;
using Sirenix.OdinInspector;
using UniRx;

public class Cat : MonoBehaviour
{
    [Header("Объекты")]
    public CodeName codeCatName;
    public Sprite inShopSprite;
    public CanvasGroup canvasGroup;
    public UnityArmatureComponent armature;

    [Header("Настройки")]
    public List<string> idleAnimations;
    public List<string> danceAnimations;

    [Header("Параметры")]
    public int id;
    public PlaceCat placeCat;
    public float leaveTimer;
    public float danceTimer;
    public float speedDanceAnimation;

    [Header("Состояния")]
    [Tooltip("0-ничего,1-танец,2-уход")]
    public IntReactiveProperty state;
    public bool isGoLeaveTimer;
    public bool isGoDanceTimer;
    public bool isCatInHand;

    public enum CodeName
    {
        bandit,
        bird,
        boss,
        brush,
        candy,
        fisherman,
        flower,
        joker,
        kamish,
        markiz,
        marshmallow,
        martini,
        pancake,
        pokahontas,
        poker,
        simon,
        spot,
        tiger,
        valentin,
        vampire
    }

    /// <summary>
    /// Works as a swap. A cat already sitting on the target place is moved to this cat's old place.
    /// This cat's placeCat must already be set, because its num is read. KnowYourPlace runs even
    /// when the place is unchanged, so the cat snaps back to its place.
    /// </summary>
    public void SetPlace(PlaceCat place)
    {
        if(this.placeCat != place)
        {
            if(place.cat != null)
            {
                // Must read this.placeCat before it is overwritten below.
                place.cat.placeCat = this.placeCat;
                place.cat.KnowYourPlace();
            }

            // Captured before reassignment, because afterwards placeCat is the new place.
            var num = this.placeCat.num;
            // The old place gets the displaced cat, or null if the target place was empty.
            this.placeCat.cat = place.cat;
            this.placeCat = place;
            this.placeCat.cat = this;

            // Leaving the door place publishes MSG_CAT_PLACE_OUT_DOOR with the new place number,
            // then MSG_CAT_PLACE_IN_ROOM with 1.
            if(num == GameCollections.DOOR_PLACE_NUM)
            {
                MessageBroker.Default.Publish(MsgBase.Create(this, VShareData.MSG_CAT_PLACE_OUT_DOOR, this.placeCat.num));
                MessageBroker.Default.Publish(MsgBase.Create(this, VShareData.MSG_CAT_PLACE_IN_ROOM, 1));
            }
        }
        KnowYourPlace();
    }

    /// <summary>
    /// Reparents the cat, tweens it to the place's position and writes the place number into the
    /// save entry that matches this cat's id.
    /// </summary>
    public void KnowYourPlace(float moveTime = 0.2f)
    {
        transform.SetParent(placeCat.transform);
        transform.DOMove(placeCat.transform.position, moveTime);

        var finded = CatManager.Inst.ds.catList.FirstOrDefault(v => v.catId == id);
        if (finded != null)
            finded.placeNum = this.placeCat.num;
        else
            Debug.LogError("Не нашел такого кота в сохранениях");
    }

    void Start()
    {
        if (this.armature == null)
            this.armature = GetComponentInChildren<UnityArmatureComponent>();
        if (this.canvasGroup == null)
            this.canvasGroup = GetComponent<CanvasGroup>();

        // If no stats entry matches codeCatName, speedDanceAnimation keeps its inspector value.
        var finded = Stats.Inst.stats.cats.FirstOrDefault(v => v.codeName == this.codeCatName);
        if (finded != null)
            this.speedDanceAnimation = VLab.GetRandInRange(finded.scaleDanceRange);

        // A ReactiveProperty emits its current value when subscribed, so the starting state's
        // handler runs at once. AddTo ends the subscription when the cat is destroyed.
        this.state.Subscribe(v =>
        {
            switch (v)
            {
                case 0: Idle(); break;
                case 1: Dance(); break;
                case 2: WarniningLeave(); break;
                case 3: Leave(); break;
            }
        })
            .AddTo(this);

        StartCoroutine(CrtTimer());
    }

    IEnumerator CrtTimer()
    {
        while (true)
        {
            // Both timers are frozen while the cat sits at the door place.
            if (this.placeCat != null && this.placeCat.num == GameCollections.DOOR_PLACE_NUM)
            {
                yield return new WaitForSeconds(0.01f);
                continue;
            }

            if (isGoDanceTimer)
            {
                danceTimer -= Time.deltaTime;
                if (danceTimer <= 0)
                {
                    isGoDanceTimer = false;
                    this.state.Value = 0;
                    MessageBroker.Default.Publish(MsgBase.Create(this, VShareData.MSG_CAT_FINISHED_DANCE, this.id));
                }
            }

            if (isGoLeaveTimer && isCatInHand == false)
            {
                leaveTimer -= Time.deltaTime;
                if (leaveTimer <= 0)
                {
                    isGoLeaveTimer = false;
                    this.state.Value = 2;
                }
            }

            // Every frame, so each frame's delta is taken once.
            yield return null;

        }
    }

    void Idle()
    {
        // The coroutine is stopped by name. This works because WarniningLeave starts it by name.
        // Killing the CanvasGroup tweens and resetting alpha cancels a warning blink that is still
        // running.
        StopCoroutine("CrtWarniningLeave");
        DOTween.Kill(this.canvasGroup);
        this.canvasGroup.alpha = 1;

        var animName = this.idleAnimations.RandomElement();
        this.armature.animation.timeScale = 1;
        // Playing the same animation again is skipped so that it does not restart. The time scale
        // is still reset.
        if (this.armature.animation.lastAnimationName != animName)
            this.armature.animation.FadeIn(animName, 0.3f);

        // The leave timer leaves out the fade time, so the whole wait still equals leaveTime. For
        // example, with leaveTime 10 and leaveFadeTime 3 the cat idles for 7 s and then blinks for
        // 3 s.
        this.leaveTimer = Stats.Inst.stats.leaveTime - Stats.Inst.stats.leaveFadeTime;
        this.isGoLeaveTimer = true;
        this.isGoDanceTimer = false;
    }

    void Dance()
    {
        StopCoroutine("CrtWarniningLeave");
        DOTween.Kill(this.canvasGroup);
        this.canvasGroup.alpha = 1;

        var animName = this.danceAnimations.RandomElement();
        this.armature.animation.timeScale = this.speedDanceAnimation;
        if (this.armature.animation.lastAnimationName != animName)
            this.armature.animation.FadeIn(animName, 0.3f);

        var finded = Stats.Inst.stats.cats.FirstOrDefault(v => v.codeName == this.codeCatName);
        // With no stats entry, danceTimer keeps its previous value.
        if (finded != null)
            this.danceTimer = finded.danceTime;

        this.isGoDanceTimer = true;
        // The leave countdown does not run during a dance. When the dance ends, state 0 makes Idle
        // start it again from the full value.
        this.isGoLeaveTimer = false;

        MessageBroker.Default.Publish(MsgBase.Create(this, VShareData.MSG_CAT_START_DANCE, id));
    }

    void WarniningLeave()
    {
        MessageBroker.Default.Publish(MsgBase.Create(this, VShareData.MSG_CAT_WARNING, id));
        StartCoroutine("CrtWarniningLeave");
    }

    IEnumerator CrtWarniningLeave()
    {
        float tAll = Stats.Inst.stats.leaveFadeTime;

        // Each blink lasts t seconds. Every blink except the last fades out and back, with two
        // yoyo loops. The last one only fades out. For example, with a fade time of 3 and a count
        // of 3, t is 1: two full 1 s blinks, then a 0.5 s fade to 0.
        for (int i = 0;i < Stats.Inst.stats.leaveFadeCount;i++)
        {
            var t = tAll / Stats.Inst.stats.leaveFadeCount;
            int loop = i + 1 < Stats.Inst.stats.leaveFadeCount ? 2 : 1;
            this.canvasGroup.alpha = 1;
            this.canvasGroup.DOFade(0, t / 2).SetLoops(loop, LoopType.Yoyo).SetEase(Ease.InOutSine).SetId("warningCat");

            yield return new WaitForSeconds(t);
        }

        // A cat held in hand goes back to idle, which restores alpha and restarts the leave timer,
        // instead of leaving.
        this.state.Value = isCatInHand ? 0 : 3;
    }

    void Leave()
    {
        // CatManager destroys the cat on MSG_CAT_GO_AWAY.
        MessageBroker.Default.Publish(MsgBase.Create(this, VShareData.MSG_CAT_GO_AWAY, id));
    }

}
