/*
 * Turns pointer down, drag and up events on the attached Image into positions published through
 * three reactive properties. The positions are in the Image's local rect coordinates, or in world
 * space when isGlobalPosition is set. Subscribers read the properties, and the static Inst gives
 * access to an instance found in the scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;
using DG.Tweening;

public class VTouchPad : MonoBehaviour
{

    private static VTouchPad inst = null;
    public static VTouchPad Inst
    {
        get
        {
            if (!inst)
            {
                // FindObjectOfType returns only an active instance, so Inst stays null while none
                // exists and searches again on the next call.
                inst = FindObjectOfType<VTouchPad>();
            }
            return inst;
        }
    }

    [Header("Параметры")]
    public Vector2ReactiveProperty downPos, dragPos, upPos;

    private Image image;

    [Header("Настройки")]
    public bool isGlobalPosition = false;

    void OnEnable()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }

        // TakeUntilDisable ends each subscription when the component is disabled, so re-enabling
        // subscribes afresh without doubling the handlers.
        image.OnPointerDownAsObservable().TakeUntilDisable(this).Subscribe(e =>
        {
            Vector2 screenPointDown;
            // enterEventCamera is null on a Screen Space Overlay canvas, which these conversions
            // then treat as plain screen space.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(image.rectTransform, e.position,
                e.enterEventCamera,
                out screenPointDown);

            Vector3 worldPointDown;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(image.rectTransform, e.position, e.enterEventCamera,
                out worldPointDown);

            if (isGlobalPosition)
            {
                // Force-notify fires even when the pointer lands on the same point as before; the
                // world point loses its z when stored as a Vector2.
                downPos.SetValueAndForceNotify(worldPointDown);
            }
            else
            {
                downPos.SetValueAndForceNotify(screenPointDown);
            }
        }).AddTo(this);



        image.OnDragAsObservable().TakeUntilDisable(this).Subscribe(e =>
        {
            Vector2 screenPointDown;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(image.rectTransform, e.position,
                e.enterEventCamera,
                out screenPointDown);

            Vector3 worldPointDown;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(image.rectTransform, e.position, e.enterEventCamera,
                out worldPointDown);

            if (isGlobalPosition)
            {
                // Drag uses plain assignment, so an unchanged position sends no notification.
                dragPos.Value = worldPointDown;
            }
            else
            {
                dragPos.Value = screenPointDown;
            }
        }).AddTo(this);


        image.OnPointerUpAsObservable().TakeUntilDisable(this).Subscribe(e =>
        {
            Vector2 screenPointDown;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(image.rectTransform, e.position,
                e.enterEventCamera,
                out screenPointDown);

            Vector3 worldPointDown;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(image.rectTransform, e.position, e.enterEventCamera,
                out worldPointDown);

            if (isGlobalPosition)
            {
                upPos.SetValueAndForceNotify(worldPointDown);
            }
            else
            {
                upPos.SetValueAndForceNotify(screenPointDown);
            }

        }).AddTo(this);
    }
}
