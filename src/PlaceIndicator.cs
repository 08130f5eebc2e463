/*
 * Follows the selected cat every frame and shows whether it can be placed. Both subscriptions last
 * until disable.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class PlaceIndicator : MonoBehaviour {
    public CanvasGroup canvasGroup;
    public List<Image> yesNoImage;

    public float animaTime = .2f;
    void OnEnable()
    {
        var catController = CatsController.Inst;
        catController.isCanPlaceCat.TakeUntilDisable(this).Subscribe(ChangeIcon);
        catController.isShowIndicatorPlace.TakeUntilDisable(this).Subscribe(ShowIcon);

        Observable.EveryUpdate().TakeUntilDisable(this).Subscribe(_ =>
        {
            if (catController.selectCat != null)
                transform.position = catController.selectCat.transform.position;
        });
    }

    void ChangeIcon(bool b)
    {
        // True scales image 1 up and image 0 down; false does the reverse.
        yesNoImage[0].transform.DOScale(b ? 0 : 1, animaTime);
        yesNoImage[1].transform.DOScale(b ? 1 : 0, animaTime);
    }
    
    void ShowIcon(bool b)
    {
        if (b)
        {
            canvasGroup.DOFade(1, animaTime).SetId(name);
        }
        else
        {
            // Killing the named fade first keeps a running fade-in from raising alpha again after
            // it is set to 0.
            DOTween.Kill(name);
            canvasGroup.alpha = 0;
        }
    }
}
