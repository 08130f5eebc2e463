/*
 * Loops a random tilt and vertical bob on a RectTransform, one cycle of random length at a time.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class HandUpDance : MonoBehaviour
{
    public RectTransform rect;
    public Vector2 cycleTimeRange;
    public Ease animationEase;
    public Vector2 rangeMoveYV2;

    void OnEnable()
    {
        if (rect == null)
        {
            rect = GetComponent<RectTransform>();
        }
        // Tween ids are the GameObject name, and completing them clears leftover tweens before the
        // single new loop starts.
        DOTween.Complete(name);
        StopAllCoroutines();
        StartCoroutine(Animation());
    }

    IEnumerator Animation()
    {
        while (true)
        {
            var t = VLab.GetRandInRange(cycleTimeRange);

            var angle = Random.Range(-15f, 15f);

            rect.transform.DORotate(Vector3.forward * angle, t).SetEase(Ease.OutBack).SetId(name);
            // Half the duration with two yoyo loops brings it back to its start Y as the cycle
            // ends: with t = 2 it takes 1 s out and 1 s back.
            rect.DOAnchorPosY(VLab.GetRandInRange(rangeMoveYV2), t * 0.5f, false).SetEase(animationEase).SetLoops(2, LoopType.Yoyo).SetId(name);

            yield return new WaitForSeconds(t);
        }
    }
}
