/*
 * Shows a message on a scene toast object by fading it in, then fades it out after showTime
 * seconds. Show also finds the toast while it is inactive, and a new message cancels the pending
 * fade-out of the previous one.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;
using System;

public class VToast : MonoBehaviour
{
    [SerializeField]
    float showTime = 1f;
    float animaTime = 0.2f;
    [SerializeField]
    CanvasGroup canvasGroup;
    [SerializeField]
    Text uiText;

    CompositeDisposable disTimer;

    // Use this for initialization
    void Start()
    {
        // Hides the toast at start unless ShowToast already ran and created the timer.
        if (disTimer == null)
        {
            gameObject.SetActive(false);
        }
    }

    void SetStart()
    {
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }
        if (disTimer == null)
        {
            disTimer = new CompositeDisposable();
        }
        if (uiText == null)
        {
            uiText = GetComponentInChildren<Text>();
        }
        canvasGroup.alpha = 0;
    }

    void ShowToast(string msg)
    {
        gameObject.SetActive(true);
        SetStart();
        // Cancels the earlier hide timer, so a repeated message stays up for a full showTime.
        disTimer.Clear();
        uiText.text = msg;
        // SetUpdate(true) lets the fade run while the time scale is zero.
        canvasGroup.DOFade(1, animaTime).SetUpdate(true);
        void HideToast() { canvasGroup.DOFade(0, animaTime).SetUpdate(true); }
        Observable.Timer(TimeSpan.FromSeconds(showTime)).TakeUntilDisable(this).Subscribe(_ =>
        {
            HideToast();
        }).AddTo(disTimer);
    }

    public static void Show(string message)
    {
        var toast = Resources.FindObjectsOfTypeAll<VToast>().FirstOrDefault(x => x.gameObject.scene.name != null);
        if (toast != null)
        {
            toast.ShowToast(message);
        }
        else
        {
            Debug.LogError("Не могу найти toast");
        }
    }
}
