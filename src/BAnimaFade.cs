/*
 * Fades a CanvasGroup's alpha from startValue to endValue on Show, and back to startValue on Hide,
 * which then deactivates the object. Every tween is tagged with the GameObject's name, so Hide and
 * OnDisable can stop a running fade by that id. Show runs by itself on enable when isStartPlay is
 * set.
 */
using UnityEngine;
using DG.Tweening;

public class BAnimaFade : MonoBehaviour
{
    public string animationName; 
    public bool isStartPlay = true;
    public float timeAnima = 0.3f;
    public Ease showEase = Ease.Linear;
    public Ease hideEase = Ease.Linear;
    public CanvasGroup canvasGroup;
    public bool isOffEndAnimaton;
    public float startValue;
    public float endValue;
    public float delayTimeAnima;

    void Awake() 
    {
        // Falls back to a CanvasGroup on the same object; if there is none, both fades are
        // skipped.
        if (canvasGroup == null) 
            canvasGroup = GetComponent<CanvasGroup>();
    }

    void OnEnable() 
    { if (isStartPlay) Show(); }

    public void Show()
    {
        gameObject.SetActive(true);
        
        if (canvasGroup != null)
        {
            canvasGroup.alpha = startValue;
            // SetUpdate(true) runs the fade on unscaled time, so it still plays while
            // Time.timeScale is 0. With isOffEndAnimaton, the object switches itself off once it
            // reaches endValue.
            canvasGroup.DOFade(endValue, timeAnima).SetEase(showEase).SetId(name).SetUpdate(true).SetDelay(delayTimeAnima).OnComplete(() => 
            {
                if (isOffEndAnimaton)
                    gameObject.SetActive(false);
            });
        }
    }

    public void Hide()
    {
        // Stops a running show fade with the same id first, so the two tweens don't both drive
        // alpha.
        DOTween.Kill(name);

        if (canvasGroup != null)
        {
            canvasGroup.DOFade(startValue, timeAnima).SetEase(hideEase).SetId(name).OnComplete(() => 
            {
                gameObject.SetActive(false);
            });
        }
    }

    void OnDisable()
    { DOTween.Kill(name); }
}
