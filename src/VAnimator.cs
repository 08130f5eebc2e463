/*
 * Plays a sprite flipbook on a UI Image, holding each frame for a random time between its timeMin
 * and timeMax. OnEnable resets the counters and starts PlayAnima, which shows the current frame
 * and schedules itself for the next; the pending timer lives in dis, so StopAnima or disabling
 * halts the chain. After loopCount full passes, with 0 meaning endless, the image fades out and
 * the object deactivates.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;


public class VAnimator : MonoBehaviour
{
    [Serializable]
    public class Frame
    {
        public Sprite sprite;
        public float timeMin;
        public float timeMax;
    }

    /// <summary>
    /// When set, every shown frame resizes the Image to its sprite's native size.
    /// </summary>
    public bool isBadCutSize;
    public int loopCount;
    [HideInInspector]
    public Image image;
    public List<VAnimator.Frame> frameList;
    [HideInInspector]
    public int currentFrame;
    [HideInInspector]
    public int currentLoopCount;

    CompositeDisposable dis;

    #region Unity lifecycle methods
    private void OnEnable()
    {
        // Recreated on every enable; OnDisable only clears it.
        dis = new CompositeDisposable();

        if(image == null)
        {
            image = GetComponent<Image>();
        }
        currentFrame = 0;
        currentLoopCount = 0;
        // Restores full alpha after the fade that ends a finite run.
        image.color = Color.white;
        PlayAnima();
    }

    private void OnDisable()
    {
        StopAnima();
    }
    #endregion

    public void StopAnima()
    {
        dis.Clear();
    }

    public void PlayAnima()
    {

        // frameList must hold at least one frame.
        image.sprite = frameList[currentFrame].sprite;
        if (isBadCutSize)
        {
            image.SetNativeSize();
        }

        Observable.Timer(System.TimeSpan.FromSeconds(UnityEngine.Random.Range(frameList[currentFrame].timeMin, frameList[currentFrame].timeMax)))
            .Subscribe(_ =>
            {
                currentFrame++;
                if (currentFrame >= frameList.Count)
                {
                    currentFrame = 0;
                    currentLoopCount++;
                    // E.g. loopCount 2 stops once the second full pass over the frames ends.
                    if (loopCount != 0 && currentLoopCount >= loopCount)
                    {
                        DOTweenModuleUI.DOFade(image, 0, 0.2f);
                        // Waits out the 0.2 second fade; this timer is not in dis, so StopAnima
                        // does not cancel it.
                        Observable.Timer(System.TimeSpan.FromSeconds(0.2f))
                            .Subscribe(__ =>
                            {
                                gameObject.SetActive(false);
                            });
                        return;
                    }
                }
                PlayAnima();

            })
            .AddTo(dis);
    }
}
