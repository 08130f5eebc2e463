/*
 * Flashes a pool of UI light-line images: every timeCycle it takes an inactive image, spins it
 * randomly, fades it in and out, then deactivates it back into the pool.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LightLineAnimation : MonoBehaviour
{
    public List<Image> lightLines;
    public float timeCycle;
    public float timeFlash;
    public Ease animationEase;

    void OnEnable()
    {
        DOTween.Complete(name);
        // Hiding every image and resetting it with Alpha(0) marks the whole pool free again on
        // re-enable.
        lightLines.ForEach(v =>
        {
            v.color = v.color.Alpha(0);
            v.gameObject.SetActive(false);
        });
        StopAllCoroutines();
        StartCoroutine(Animation());
    }

    IEnumerator Animation()
    {
        while (true)
        {
            var img = TakeFree();
            // When every image is busy, no flash starts this tick. Each flash lasts 2 × timeFlash,
            // so with 0.5 s flashes and a 0.3 s cycle up to four overlap.
            if (img)
            {

                img.transform.localRotation = Quaternion.Euler(Vector3.forward * (Random.value * 360));
                img.color = img.color.Alpha(0);
                img.gameObject.SetActive(true);
                img.DOFade(1f, timeFlash).SetEase(animationEase).SetLoops(2, LoopType.Yoyo).SetId(name).OnComplete(() =>
                {
                    img.gameObject.SetActive(false);
                });
            }
            yield return new WaitForSeconds(timeCycle);
        }
    }

    Image TakeFree()
    {
        return lightLines.FirstOrDefault(v => !v.gameObject.activeInHierarchy);
    }
}
