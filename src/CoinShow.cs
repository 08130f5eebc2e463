/*
 * Pops a rising, fading coin image above a cat whenever a showCoinSprite message carries that
 * cat's id. The images form a pool under path. Show reuses the first inactive image and spawns and
 * registers a new one only when all are busy. Deactivating an image at the end of its animation
 * returns it to the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Sirenix.OdinInspector;


public class CoinShow : MonoBehaviour
{
    public Transform path;
    public List<Image> imgs;
    public GameObject coinPrefab;
    public List<float> timeProcentAnimaList;

    void OnEnable ()
    {
        MessageBroker.Default.Receive<MsgBase>().Where(msg => msg.id == MsgID.showCoinSprite).TakeUntilDisable(this).Subscribe(msg =>
        {
            var id = (int)msg.data;
            var cat = GameCollections.Inst.GetCatWithId(id);
            if (cat != null)
                Show(cat.transform.position + Vector3.up);
        }).AddTo(this);
        // Hides every coin image under path on enable, so coins cut off mid-animation by a disable
        // do not stay visible.
        path.GetComponentsInChildren<Image>().ToList().ForEach(v => v.gameObject.SetActive(false));
    }
    public void Show(Vector3 pos)
    {
        VSound.Play("coin", false, false, true);

        var img = imgs.FirstOrDefault(x => !x.gameObject.activeInHierarchy);
        if (img == null)
        {
            var p = coinPrefab.SpawnObj(path, pos, Vector3.zero, false);
            p.SetActive(true);
            img = p.GetComponent<Image>();
            imgs.Add(img);
        }
        img.transform.position = pos;
        img.gameObject.SetActive(true);
        img.transform.localScale = Vector3.zero;
        img.color = img.color.Alpha(0);
        // The list holds fractions of coinAnimationTime T: entry 0 is the fade and scale in, entry
        // 1 the hold, entry 2 the fade out. For example, T=1 with 0.2, 0.5 and 0.3 fades in by
        // 0.2s, starts fading at 0.7s and ends at 1.0s while rising 200 units.
        img.transform.DOScale(1, timeProcentAnimaList[0] * Stats.Inst.stats.coinAnimationTime);
        img.rectTransform.DOLocalMoveY(200, Stats.Inst.stats.coinAnimationTime).SetEase(Ease.Linear).SetRelative();
        img.DOFade(1, timeProcentAnimaList[0] * Stats.Inst.stats.coinAnimationTime).OnComplete(() =>
        {
            img.DOFade(0, timeProcentAnimaList[2] * Stats.Inst.stats.coinAnimationTime).SetDelay(timeProcentAnimaList[1] * Stats.Inst.stats.coinAnimationTime).OnComplete(() =>
            {
                img.gameObject.SetActive(false);
            });
        });
    }
}
