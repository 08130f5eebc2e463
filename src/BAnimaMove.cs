/*
 * Slides a RectTransform's anchored position from startV2 to endV2 each time the object is
 * enabled. Only the axes flagged by isX and isY move; the other axis keeps its current value.
 * Objects in endAnimationOnObjList are hidden at the start and shown when the slide completes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BAnimaMove : MonoBehaviour
{
    public float timeAnima = 0.3f;
    public Ease ease = Ease.Linear;
    public RectTransform rect;
    public bool isX;
    public bool isY;
    public Vector2 startV2;
    public Vector2 endV2;
    public float delayTimeAnima;
    public List<GameObject> endAnimationOnObjList;

    void OnEnable()
    {
        if (rect == null) rect = GetComponent<RectTransform>();

        if (rect != null)
        {
            endAnimationOnObjList.ForEach(v => v.SetActive(false));

            // Example: isX true, isY false, startV2 (-500, 0), current position (0, 120): the rect
            // starts at (-500, 120) and moves to (endV2.x, 120).
            rect.anchoredPosition = 
                new Vector2(isX ? startV2.x : rect.anchoredPosition.x, 
                isY ? startV2.y : rect.anchoredPosition.y);

            rect.DOAnchorPos(
                new Vector2(isX ? endV2.x : rect.anchoredPosition.x, 
                isY ? endV2.y : rect.anchoredPosition.y), 
                timeAnima).SetEase(ease).SetId(name).SetDelay(delayTimeAnima).OnComplete(()=> 
                {
                    endAnimationOnObjList.ForEach(v => v.SetActive(true));
                });
        }
    }

    /// <summary>
    /// Killing the tween skips OnComplete, so if the object is disabled mid-slide the end objects
    /// stay hidden.
    /// </summary>
    void OnDisable()
    { DOTween.Kill(name); }
}
