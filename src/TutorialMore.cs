/*
 * Runs a second tutorial saved under "tutorial_more", with 3 meaning finished, using the same
 * structure as Tutorial. Each of steps 0 to 2 waits for a cat warning, points at that cat, and
 * advances when the cat's state becomes 1. Changing the step rebuilds the waits through
 * CheckState, which also saves the value. The finger tween uses the id "finger2", so its kills
 * leave the main tutorial's "finger" tween alone.
 */
using DG.Tweening;
using System;
using System.Linq;
using UniRx;
using UnityEngine;

public class TutorialMore : MonoBehaviour
{
    public IntReactiveProperty state;
    public float timeFinger = 0.3f;
    public float timeMove = 0.1f;
    public float distanceFinger = 100;
    public CanvasGroup canvasGroup;
    public Transform trans;
    public RectTransform rectImg;
    CompositeDisposable tutorDis;
    void Start()
    {
        // A missing key reads as 0, and the saved step is used as it is.
        state.Value = PlayerPrefs.GetInt("tutorial_more");
        if (state.Value == 3)
        {
            Destroy(canvasGroup.gameObject);
            return;
        }
        Show(false);
        // Invoke finds StartTutorial by this string, so a rename must update it.
        Invoke("StartTutorial", 1);
    }
    void StartTutorial()
    {
        // Subscribing pushes the current step immediately, which runs CheckState for the loaded
        // value.
        state.Subscribe(v =>
        {
            CheckState();
            PlayerPrefs.SetInt("tutorial_more", v);
        }).AddTo(this);
    }

    void CheckState()
    {
        if (canvasGroup == null) return;
        if (state.Value == 3)
        {
            Destroy(canvasGroup.gameObject);
        }
        else
        {
            canvasGroup.gameObject.SetActive(true);
        }
        Show(false);
        FingerTap();
        if (tutorDis == null) tutorDis = new CompositeDisposable();
        // Clearing disposes the previous warning and cat-state subscriptions before new ones are
        // added.
        tutorDis.Clear();
        DOTween.Kill(name);
        // Steps 0, 1 and 2 wait in the same way, so the counter only ends the tutorial after three
        // cats reach state 1.
        if (state.Value <= 2)
        {
            // Waits for MSG_CAT_WARNING, whose data is taken as an int cat id, then points at that
            // cat.
            MessageBroker.Default.Receive<MsgBase>().Where(msg => msg.id == VShareData.MSG_CAT_WARNING).Take(1).Subscribe(msg =>
            {
                // The cast unboxes, so msg.data must hold a boxed int.
                int id = (int)msg.data;
                var anyCat = GameCollections.Inst.GetCatWithId(id);
                Move(anyCat.transform.position);
                Show(true);

                // Cat state 1 advances the step; state 3 rebuilds the current step, which drops
                // this subscription and waits for a new warning.
                anyCat.state.Subscribe(v => 
                {
                    print("tut");
                    if (v == 1)
                    {
                        state.Value++;
                    }
                    if (v == 3)
                    {
                        CheckState();
                    }
                }).AddTo(tutorDis);
            }).AddTo(tutorDis);
        }       
    }

    void Move(Vector2 pos)
    {
        trans.DOMove(pos, timeMove).SetUpdate(true).SetId(name);
    }
    

    void Show(bool on = true, float t = 0)
    {
        // Fading the group with a duration of 0 hides or shows it at once.
        canvasGroup.DOFade(on ? 1 : 0, t).SetUpdate(true);
    }

    void FingerTap()
    {
        // Restarting from anchoredPosition zero keeps the tap loop between 0 and -distanceFinger.
        DOTween.Kill("finger2");
        rectImg.anchoredPosition = Vector2.zero;
        rectImg.DOAnchorPosY(-distanceFinger, timeFinger).SetEase(Ease.InOutSine).SetUpdate(true).SetLoops(-1, LoopType.Yoyo).SetId("finger2");
    }


    private void OnDestroy()
    {
        // This stops pending waits and both tween groups, so nothing runs against destroyed
        // objects.
        tutorDis?.Clear();
        DOTween.Kill("finger2");
        DOTween.Kill(name);
    }
}
