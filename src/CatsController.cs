/*
 * Turns touch-pad input into drag-and-drop of cats between places. A press picks the nearest cat
 * within reach and moves it under the shared cat container. Dragging tweens the cat onto the
 * nearest matching place, or to the finger when none is near. Release seats the cat on that place
 * or calls KnowYourPlace. A short tap that ends on a non-door place sets the cat's state to 1. The
 * reactive flags isCanPlaceCat and isShowIndicatorPlace expose the drag state, and each change of
 * selectCat moves isCatInHand from the old cat to the new one.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using UniRx;
using System;
using Sirenix.OdinInspector;

public class CatsController : MonoBehaviour
{
    static CatsController inst;

    [Header("Объекты")]
    // выбранная котика
    public Cat selectCat;

    [Header("Параметры и Состояния")]
    public BoolReactiveProperty isCanPlaceCat;
    public BoolReactiveProperty isShowIndicatorPlace;

    [Header("Настройки")]
    // Дистанция для опознания котика
    public float maxDistanceClickCat = 2f;
    // дистанция для того чтобы засчитать тык
    public float distanceClickCat = 0.5f;
    // Игровой сдвиг по вертикале
    public float yOffsetTap = -0.5f;

    // точка начала клика
    Vector3 clickDownPoint;

    /// <summary>
    /// Lazy singleton: the first access searches the scene for an active instance and caches it.
    /// </summary>
    public static CatsController Inst
    {
        get
        {
            if (!inst)
            {
                inst = FindObjectOfType<CatsController>();
            }
            return inst;
        }
    }
    
    void OnEnable()
    {
        selectCat = null;
        // Subscribing to the touch pad is deferred through Invoke, so VTouchPad.Inst is read 0.1 s
        // after enable.
        Invoke(nameof(Rx), 0.1f);

        // Each change of selectCat arrives as a previous/current pair. The released cat loses
        // isCatInHand and the picked cat gains it; null on either side is skipped.
        this.ObserveEveryValueChanged(x => x.selectCat)
            .Pairwise()
            .Subscribe(v => 
            {
                if (v.Previous) v.Previous.isCatInHand = false;
                if (v.Current) v.Current.isCatInHand = true;
            }).AddTo(this);
    }

    void Rx()
    {
        // Skip(1) drops the value each property already holds when subscribed, so only new touches
        // count. Drag and release are filtered on a selected cat, so they only act after a press
        // that hit one.
        VTouchPad.Inst.downPos.Skip(1).Subscribe(TapDown).AddTo(this);
        VTouchPad.Inst.dragPos.Skip(1).Where(v => (bool)selectCat).Subscribe(TapDrag).AddTo(this);
        VTouchPad.Inst.upPos.Skip(1).Where(v => (bool)selectCat).Subscribe(TapUp).AddTo(this);
    }

    void TapDown(Vector2 v)
    { 
        // The probe point is shifted vertically: with yOffsetTap -0.5, a press at (2, 3) searches
        // around (2, 2.5).
        selectCat = NearestCatToPoint(GameCollections.Inst.cats, v + Vector2.up * yOffsetTap, maxDistanceClickCat);

        if (selectCat)
        {
            selectCat.transform.SetParent(GameCollections.Inst.catPath);
            clickDownPoint = v;
        }
    }

    void TapDrag(Vector2 v) 
    { 
        // The place search radius is two thirds of maxDistanceClickCat (2 gives 1.32). While the
        // cat sits on the door place, only empty places match; otherwise occupied places match
        // too.
        var pl = NearestPlaceToPoint(GameCollections.Inst.places, v + Vector2.up * yOffsetTap, maxDistanceClickCat *0.66f, selectCat.placeCat.num == GameCollections.DOOR_PLACE_NUM);
        
        if (pl) 
        {
            isCanPlaceCat.Value = true;
            // The tween id is the cat's id, which lets TapUp kill every drag tween of this cat at
            // once.
            selectCat.transform.DOMove(pl.transform.position, 0.2f).SetId(selectCat.id);
        }
        else
        {
            isCanPlaceCat.Value = false;
            selectCat.transform.DOMove(v, 0.2f).SetId(selectCat.id);
        }

        isShowIndicatorPlace.Value = true;
    }

    void TapUp(Vector2 v)
    { 
        var pl = NearestPlaceToPoint(GameCollections.Inst.places, v + Vector2.up * yOffsetTap, maxDistanceClickCat*0.66f, selectCat.placeCat.num == GameCollections.DOOR_PLACE_NUM);
       
        // Ends any drag tween still moving the cat, so it can't keep pulling the cat after it is
        // placed.
        DOTween.Kill(selectCat.id);

        if (pl)
        { 
            selectCat.SetPlace(pl);

            // Counts as a tap only if the release is within distanceClickCat of the press point
            // (0.5: a release 0.3 away qualifies), the cat is not already in state 1, and the
            // target is not the door place.
            if (Vector2.Distance(v, clickDownPoint) < distanceClickCat && selectCat.state.Value != 1 && selectCat.placeCat.num != GameCollections.DOOR_PLACE_NUM)
            {
                VSound.Click();
                selectCat.state.Value = 1;
                                    
            }
        }
        else
        {
            // не удалось найти место
            selectCat.KnowYourPlace();
        }

        isShowIndicatorPlace.Value = false;
        selectCat = null;
    } 

    /// <summary>
    /// Linear scan for the closest cat in the XY plane within maxDist. Because of &lt;=, an equal
    /// distance lets a later cat replace an earlier one. It returns null for an empty list or when
    /// no cat is in range.
    /// </summary>
    Cat NearestCatToPoint(List<Cat> list, Vector3 v3, float maxDist)
    { 
        var minDist = maxDist;
        Cat result = null;

        for (int i = 0; i < list.Count; i++)
        {
            var dist = Vector3.Distance(list[i].transform.position.XY(), v3.XY());
            if (dist <= minDist)
            {
                minDist = dist;
                result = list[i];
            }
        }

        return result;
    }

    /// <summary>
    /// Same scan over places. With isOnlyFree, occupied places are skipped without narrowing the
    /// radius, so a farther empty place can still win.
    /// </summary>
    public PlaceCat NearestPlaceToPoint(List<PlaceCat> list, Vector3 v3, float maxDist, bool isOnlyFree = false)
    {
        var minDist = maxDist;
        PlaceCat result = null;

        for (int i = 0; i < list.Count; i++)
        {
            var dist = Vector3.Distance(list[i].transform.position.XY(), v3.XY());
            if (dist <= minDist)
            {
                 if (!isOnlyFree || list[i].cat == null)
                 {
                    minDist = dist;
                    result = list[i];
                 }
            }
        }

        return result;
    }
}
