/*
 * Scales a transform between startV2 and endV2 on the axes chosen by isX and isY, leaving z and
 * any unflagged axis as they are. Show snaps to the start scale and grows to the end scale. Hide
 * shrinks back to the start scale, then deactivates the object. Tweens are tagged with the
 * GameObject's name and run on unscaled time. GameMode finds instances whose animationName is
 * "shop".
 */
using UnityEngine;
using DG.Tweening;

public class BAnimaScale : MonoBehaviour
{
    public string animationName;
    public bool isStartPlay = true;
    public float timeAnima = 0.3f;
    public Ease showEase = Ease.Linear;
    public Ease hideEase = Ease.Linear;
    public Transform trans;
    public bool isX;
    public bool isY;
    public Vector2 startV2;
    public Vector2 endV2;
    public float delayTimeAnima;

    void Awake() 
    {
        if (trans == null) 
            trans = GetComponent<RectTransform>();
    }

    void OnEnable() 
    { if (isStartPlay) Show(); }
   
    public void Show()
    {
        gameObject.SetActive(true);
        
        if (trans != null)
        {
            trans.localScale = new Vector3(isX ? startV2.x : trans.localScale.x,isY ? startV2.y : trans.localScale.y,trans.localScale.z);

            trans.DOScale(new Vector3(isX ? endV2.x : trans.localScale.x, 
                        isY ? endV2.y : trans.localScale.y, 
                        trans.localScale.z), timeAnima)
                        .SetEase(showEase).SetId(name).SetUpdate(true)
                        .SetDelay(delayTimeAnima);
        }
    }

    public void Hide()
    {
        // Complete, unlike Kill, jumps a running show tween to its end scale, so the shrink always
        // starts from the full end size.
        DOTween.Complete(name);
        
        if (trans != null)
        {
            trans.DOScale(new Vector3(isX ? startV2.x : trans.localScale.x, 
            isY ? startV2.y : trans.localScale.y, 
            trans.localScale.z), timeAnima).SetEase(hideEase).SetId(name).SetUpdate(true).OnComplete(() => gameObject.SetActive(false));
        }
    }

    void OnDisable()
    {
        // Completing instead of killing leaves the transform at the target scale of whichever
        // tween was running, not at a mid-way size.
        DOTween.Complete(name);
    }
}
