/*
 * Runs a tutorial whose step is a reactive int saved to PlayerPrefs under "tutorial", with 6
 * meaning finished, at which point the overlay is destroyed. One second after Start, StartTutorial
 * subscribes to the step, so each change rebuilds that step in CheckState and saves the value.
 * CheckState drops the previous step's subscriptions and tweens, then moves a finger pointer to
 * the step's target. It then waits for a game message, button click, coin threshold or popup
 * event, which increments the step or, in steps 4 and 5, steps back one.
 */
using DG.Tweening;
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using Sydaren;

public class Tutorial : MonoBehaviour
{
    public IntReactiveProperty state;
    public float timeFinger = 0.3f;
    public float timeMove = 0.1f;
    public float timeShowMove = 1f;
    public float distanceFinger = 100;
    public CanvasGroup canvasGroup;
    public Transform trans;
    public RectTransform rectImg;
    CompositeDisposable tutorDis;
    void Start()
    {
        // GetInt returns 0 for a missing key, so a first run starts at step 0.
        state.Value = PlayerPrefs.GetInt("tutorial");
        if (state.Value == 6)
        {
            Destroy(canvasGroup.gameObject);
            return;
        }
        Show(false);
        // Invoke finds the method by this string, so renaming StartTutorial requires changing it
        // here too.
        Invoke("StartTutorial", 1);
    }
    void StartTutorial()
    {
        // A saved 4 or 5 resumes at 3, the shop-button step; for example a saved 5 becomes 3
        // before the first CheckState.
        if (state.Value != 6 && state.Value > 3) state.Value = 3;

        // A reactive property pushes its current value on subscribe, so CheckState runs at once
        // for the loaded step and the value is saved right away.
        state.Subscribe(v =>
        {
            CheckState();
            PlayerPrefs.SetInt("tutorial",v);
        }).AddTo(this);
    }

    void CheckState()
    {
        if (canvasGroup == null) return;
        if (state.Value == 6)
        {
            Destroy(canvasGroup.gameObject);
        }
        else
        {
            canvasGroup.gameObject.SetActive(true);
        }
        Show(false);
        FingerTap();
        // Clear disposes the previous step's subscriptions but keeps the container usable, and
        // Kill(name) stops every pointer tween tagged with this object's name.
        if (tutorDis == null) tutorDis = new CompositeDisposable();
        tutorDis.Clear();
        DOTween.Kill(name);

        if (state.Value == 0)
        {
            var anyCat = GameCollections.Inst.cats.FirstOrDefault();
            Show(true, timeMove);

            // StartWith(0) gives an immediate move, then Interval repeats it every timeMove so the
            // pointer follows the cat as it moves.
            Observable.Interval(TimeSpan.FromSeconds(timeMove)).StartWith(0).Subscribe(__ =>
            {
                Move(anyCat.transform.position);
            }).AddTo(tutorDis);

            MessageBroker.Default.Receive<MsgBase>().Where(msg => msg.id == VShareData.MSG_CAT_START_DANCE).Take(1).Subscribe(msg =>           {
                // Incrementing re-enters CheckState through the state subscription, which clears
                // tutorDis and so disposes this subscription too.
                state.Value++;          
            }).AddTo(tutorDis);
        }
        if (state.Value == 1)
        {
            // The pointer only appears over the door button once doorState reaches 1.
            CatManager.Inst.doorState.Where(v => v == 1).Take(1).Subscribe(_ =>{               
                Show(true, timeMove);
                Move(Door.Inst.doorBtn.transform.position);
                MessageBroker.Default.Receive<MsgBase>().Where(msg => msg.id == VShareData.MSG_OPEN_DOOR).Take(1).Subscribe(msg =>{
                    state.Value++;
                }).AddTo(tutorDis);             
            }).AddTo(tutorDis);
        }

        if (state.Value == 2)
        {
            CatManager.Inst.doorState.Where(v => v == DoorState.doorOpen).Take(1).Subscribe(_ =>
            {           
                Show(true, 0f);
                var placeStart = Door.Inst.doorPlaceCat.transform.position;
                var placeEnd = CatsController.Inst.NearestPlaceToPoint(GameCollections.Inst.places, Vector3.zero,100,true).transform.position;

                // The period is timeMove + timeShowMove + timeFinger, 0.1 + 1 + 0.3 = 1.4 s with
                // the defaults. That matches the travel to the start, the drag and the finger
                // lift, so each demonstration ends before the next begins.
                Observable.Interval(TimeSpan.FromSeconds(timeMove + timeShowMove + timeFinger)).StartWith(0).Subscribe(__ =>      {
                    Move(placeStart,placeEnd);
                }).AddTo(tutorDis);          

                MessageBroker.Default.Receive<MsgBase>().Where(msg => msg.id == VShareData.MSG_CAT_PLACE_OUT_DOOR).Take(1).Subscribe(msg =>
                {
                    state.Value++;
                }).AddTo(tutorDis);

            }).AddTo(tutorDis);
        }



        if (state.Value == 3)
        {
            // Only cats with a positive cost count, and Min needs at least one of them or it
            // throws.
            var minCost = Stats.Inst.stats.cats.Where(v => v.cost > 0).Min(v => v.cost);
            Setting.Inst.coin.Where(v => v >= minCost).Take(1).Subscribe(_ =>
            {
                Move(VButton.GetButton("shop").transform.position);
                Show(true, timeMove);
                VButton.onClick.Where(x => x.nameObject == "shop").Take(1).Subscribe(__ =>{
                    state.Value++;
                }).AddTo(tutorDis);

            }).AddTo(tutorDis);
            Setting.Inst.coin.SetValueAndForceNotify(Setting.Inst.coin.Value);
        }

        if (state.Value == 4)
        {
            var minCost = Stats.Inst.stats.cats.Where(v => v.cost > 0).Min(v => v.cost);
            var codeName = Stats.Inst.stats.cats.FirstOrDefault(v => v.cost == minCost).codeName;
            var catItem = ShopCat.Inst.catButtons.FirstOrDefault(v => v.catCodeName == codeName);
            print(codeName);
            // Closing the shop returns to step 3 and points at the shop button again.
            VButton.onClick.Where(x => x.nameObject == "shop_close").Take(1).Subscribe(_ => {
                state.Value--;
            }).AddTo(tutorDis);

            Setting.Inst.coin.Where(v => v >= minCost).Take(1).Subscribe(_ =>
            {
                // Moving the item to the first sibling puts the cheapest cat at the front of its
                // list before the pointer targets it.
                catItem.transform.SetAsFirstSibling();
                Show(true);

                // MainThreadIgnoreTimeScale keeps the pointer updating while Time.timeScale is 0,
                // like the SetUpdate(true) tweens.
                Observable.Interval(TimeSpan.FromSeconds(timeMove), Scheduler.MainThreadIgnoreTimeScale).StartWith(0).Subscribe(__ =>{
                    Move(catItem.transform.position);
                }).AddTo(tutorDis);

                VAdsPopup.eventOpen.Take(1).Subscribe(__ =>{
                    state.Value++;
                }).AddTo(tutorDis);

            }).AddTo(tutorDis);
            Setting.Inst.coin.SetValueAndForceNotify(Setting.Inst.coin.Value);
        }

        if (state.Value == 5) {

            Show(true);

            Observable.Interval(TimeSpan.FromSeconds(timeMove), Scheduler.MainThreadIgnoreTimeScale).StartWith(0).Subscribe(__ =>{
                Move(VButton.GetButton("ok_ads").transform.position);
            }).AddTo(tutorDis);

            // OK finishes the tutorial with 6, while closing the popup goes back to step 4.
            VAdsPopup.eventOk.Take(1).Subscribe(__ =>{
                state.Value++;
            }).AddTo(tutorDis);

            VAdsPopup.eventClose.Take(1).Subscribe(__ =>{
                state.Value--;
            }).AddTo(tutorDis);
        }
    }

    void Move(Vector2 pos)
    {
        // SetUpdate(true) makes the tween ignore time scale, and the id lets CheckState and
        // OnDestroy kill it by name.
        trans.DOMove(pos, timeMove).SetUpdate(true).SetId(name);
    }
    void Move(Vector2 start, Vector2 end)
    {
        // This is a two-leg drag: it travels to start, lowers the finger, eases to end over
        // timeShowMove, then lifts the finger.
        trans.DOMove(start, timeMove).SetUpdate(true).SetId(name).OnComplete(()=> {
            FingerDown();
            trans.DOMove(end, timeShowMove).SetEase(Ease.InOutSine).SetUpdate(true).SetId(name).OnComplete(() => {
                FingerUp();
            });
        });
    }

    /// <summary>
    /// With the default t of 0 the fade is instant.
    /// </summary>
    void Show(bool on = true, float t = 0)
    {
        canvasGroup.DOFade(on ? 1 : 0, t).SetUpdate(true);
    }

    void FingerTap()
    {
        DOTween.Kill("finger");
        rectImg.anchoredPosition = Vector2.zero;
        // This loops forever, yoyoing between 0 and -distanceFinger, until a "finger" kill stops
        // it.
        rectImg.DOAnchorPosY(-distanceFinger, timeFinger).SetEase(Ease.InOutSine).SetUpdate(true).SetLoops(-1,LoopType.Yoyo).SetId("finger");
    }

    void FingerDown()
    {
        DOTween.Kill("finger");
        rectImg.DOAnchorPosY(0, timeMove).SetUpdate(true).SetId("finger");
    }

    void FingerUp()
    {
        DOTween.Kill("finger");
        rectImg.DOAnchorPosY(-distanceFinger, timeFinger).SetUpdate(true).SetId("finger");
    }

    private void OnDestroy()
    {
        // Disposing the subscriptions and killing both tween ids keeps callbacks from touching
        // destroyed objects.
        tutorDis?.Clear();
        DOTween.Kill("finger");
        DOTween.Kill(name);
    }
}
