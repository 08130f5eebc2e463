/*
 * Shows a loading screen whose progress bar runs for a fixed time while a scene optionally loads
 * in the background. The new scene activates only after the bar finishes (isCanLoad) and the load
 * reaches 90 percent. With an empty scene name, no scene loads: after the same delay the screen
 * hides itself and calls AdmobController.SceneLoading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class LoadScreen : MonoBehaviour
{
    static LoadScreen inst;
    
    [Header("UI")]
    public Image loadProgressImage;
    public Image loadProgressSliderImage;

    [Header("Параметры")]
    public string sceneLoadName;
    public float timeLoading;
    AsyncOperation asyncLoadScene;
    public bool isCanLoad;
    public Action endLoadingAction;

    public static LoadScreen Inst
    {
        get
        {
            if (!inst)
            {
                // The non-null scene name keeps only an instance placed in a loaded scene, active
                // or not, and drops prefab assets that FindObjectsOfTypeAll also returns.
                inst = Resources.FindObjectsOfTypeAll<LoadScreen>().FirstOrDefault(v => v.gameObject.scene.name != null);
            }
            return inst;
        }
    }

    public void Load(string scene = "Game", float timeLoad = 2)
    {
        sceneLoadName = scene;
        timeLoading = timeLoad;

        // The object is activated before Show because StartCoroutine needs an active GameObject.
        gameObject.SetActive(true);
        Show();
    }

    void Show()
    {
        // загрузка прогрессбара
        loadProgressSliderImage.rectTransform.anchoredPosition = Vector2.zero;
        // The slider travels from the left edge to the bar width minus its own width: a 600 px bar
        // with a 40 px slider ends at x = 560.
        loadProgressSliderImage.rectTransform.DOAnchorPosX(loadProgressImage.rectTransform.rect.width - loadProgressSliderImage.rectTransform.rect.width, timeLoading).SetEase(Ease.Linear).SetUpdate(true);
        // полоса прогресса в main
        loadProgressImage.fillAmount =0;
        loadProgressImage.DOFillAmount(1, timeLoading).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() => isCanLoad = true);
        // isCanLoad is reset after the tween starts and becomes true only from the fill's
        // OnComplete, once timeLoading has passed on unscaled time.
        isCanLoad = false;

        if (!string.IsNullOrEmpty(sceneLoadName))
        {
            StartCoroutine(AsyncLoadScene());
        }
        else
        {
            endLoadingAction = () =>
            {
                gameObject.SetActive(false);
                Ads.AdmobController.SceneLoading();
            };

            DOVirtual.DelayedCall(timeLoading, () => endLoadingAction());
        }
    }

    IEnumerator AsyncLoadScene()
    {
        // Yields one frame so the screen is drawn before the load starts.
        yield return null;
        var asyncOperation = SceneManager.LoadSceneAsync(sceneLoadName);

        // With activation held, Unity's async load stops at progress 0.9 and isDone stays false
        // until activation is allowed.
        asyncOperation.allowSceneActivation = false;
        
        while (!asyncOperation.isDone)
        {
            if (asyncOperation.progress >= 0.9f)
            {
                // Re-checked every frame. Example: timeLoading 2 s and the load reaching 0.9 after
                // 0.5 s means the scene switches when the bar completes at 2 s.
                asyncOperation.allowSceneActivation = isCanLoad;
            }
            yield return null;
        }
    }
}
