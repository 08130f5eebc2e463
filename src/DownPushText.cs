/*
 * Moves this object's local Y between defY and pushY in step with pointer events on a button, so
 * it looks pressed while the button is held. Down and up set or clear isTap. Leaving the button
 * always restores defY, and re-entering pushes down again only during a press. Subscriptions are
 * made on each enable and end on disable.
 */
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class DownPushText : MonoBehaviour
{
    public Button targetBtn;
    public float defY,pushY;
    public bool isTap;

    private void OnEnable()
    {
        if(targetBtn == null) targetBtn = transform.parent.GetComponent<Button>();

        targetBtn.OnPointerDownAsObservable().TakeUntilDisable(this).Subscribe(_ =>
        {
            isTap = true;
            transform.localPosition = new Vector3(transform.localPosition.x, pushY, transform.localPosition.z);

        }).AddTo(this);

        targetBtn.OnPointerUpAsObservable().TakeUntilDisable(this).Subscribe(_ =>
        {
            isTap = false;
            transform.localPosition = new Vector3(transform.localPosition.x, defY, transform.localPosition.z);

        }).AddTo(this);

        // The isTap filter means that moving back over the button lowers the text only if the
        // press began here and has not been released.
        targetBtn.OnPointerEnterAsObservable().TakeUntilDisable(this).Where(_ => isTap).Subscribe(_ =>
        {
            transform.localPosition = new Vector3(transform.localPosition.x, pushY, transform.localPosition.z);

        }).AddTo(this);

        targetBtn.OnPointerExitAsObservable().TakeUntilDisable(this).Subscribe(_ =>
        {
            transform.localPosition = new Vector3(transform.localPosition.x, defY, transform.localPosition.z);

        }).AddTo(this);
    }
}
