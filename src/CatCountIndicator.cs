/*
 * Drives a fill bar and a sliding picker from count, the number of cats out of the number of
 * places, and pops face icons as that ratio passes their thresholds. Each enable reads the place
 * count, lays the faces out along the bar, and listens for addedCat messages that copy the cat
 * count into count. All tweens use SetUpdate(true), so they keep running while Time.timeScale is
 * 0.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Linq;

public class CatCountIndicator : MonoBehaviour
{
    public int fullCount;
    public IntReactiveProperty count;
    public Image fillImage;
    public RectTransform pickerRect;
    public Vector2 pickerMoveXRange;
    public Vector2 offsetFacesMoveXRange;
    public List<CatFace> faces;

    /// <summary>
    /// The subscriptions here and in SetStart end on disable, and each enable makes them again.
    /// </summary>
    private void OnEnable()
    {
        fullCount = GameCollections.Inst.places.Count;
        SetStart();
        // Pairwise emits only from the second value on, so the value held at subscription becomes
        // the first Previous.
        count.Pairwise().TakeUntilDisable(this).Subscribe(v =>
        {
            var procent = (float)v.Current / fullCount;
            // A jump from 0 to more than 1 snaps with zero duration and skips the faces. For
            // example, going from 0 to 4 of 10 sets 0.4 at once.
            var t = v.Previous == 0 && v.Current > 1 ? 0f : .5f;
            fillImage.DOFillAmount(procent, t).SetUpdate(true);
            pickerRect.DOAnchorPosX(Mathf.Lerp(pickerMoveXRange.x, pickerMoveXRange.y, procent), t).SetUpdate(true);
            if (t == 0)
                return;
            
            faces.ForEach(f =>
            {
                // A face fires only on an upward crossing of its value. With value 0.5 and 10
                // places, going from 4 to 5 gives 0.4 < 0.5 ≤ 0.5.
                if (procent >= f.value && (float)v.Previous / fullCount < f.value)
                {
                    Show(f);
                }
            });
        }).AddTo(this);
    }
    void SetStart()
    {
        for (int i = 0; i < faces.Count; i++)
        {
            faces[i].img.rectTransform.DOAnchorPosX(Mathf.Lerp(pickerMoveXRange.x, pickerMoveXRange.y, faces[i].value) + Mathf.Lerp(offsetFacesMoveXRange.x, offsetFacesMoveXRange.y, faces[i].value), 0).SetUpdate(true);
        }

        MessageBroker.Default.Receive<MsgBase>().Where(msg => msg.id == MsgID.addedCat).TakeUntilDisable(this).Subscribe(msg =>
        {
            count.Value = GameCollections.Inst.cats.Count;
        }).AddTo(this);
    }

    void Show(CatFace face)
    {
        var param = new TweenParams().SetId(face.img.gameObject.name).SetUpdate(true);
        // Killing by the name id stops a pop already running on this face before it restarts.
        DOTween.Kill(face.img.gameObject.name);
        face.img.transform.localScale = Vector3.one;    // т.к. может уменьшиться
        face.img.sprite = face.dopSprite;
        face.img.transform.DOScale(1.5f, .3f).SetAs(param).OnComplete(() =>
        {
            // Seven yoyo loops is an odd count, so the face ends at scale 1 before the main sprite
            // returns.
            face.img.transform.DOScale(1f, .3f).SetAs(param).SetLoops(7, LoopType.Yoyo).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                face.img.sprite = face.mainSprite;
            });
        });
    }

    [System.Serializable]
    public class CatFace
    {

        public float value; // [0;1]
        public Image img;
        public Sprite mainSprite;
        public Sprite dopSprite;
    }
}
