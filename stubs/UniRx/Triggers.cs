// Stand-in for UniRx.Triggers' pointer triggers: a component on the target's GameObject that takes
// the host's pointer events and streams them.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    public static class ObservableTriggerExtensions
    {
        public static IObservable<PointerEventData> OnPointerDownAsObservable(this Component c) => PointerTrigger.Of(c).down;
        public static IObservable<PointerEventData> OnPointerUpAsObservable(this Component c) => PointerTrigger.Of(c).up;
        public static IObservable<PointerEventData> OnPointerEnterAsObservable(this Component c) => PointerTrigger.Of(c).enter;
        public static IObservable<PointerEventData> OnPointerExitAsObservable(this Component c) => PointerTrigger.Of(c).exit;
        public static IObservable<PointerEventData> OnDragAsObservable(this Component c) => PointerTrigger.Of(c).drag;
    }

    sealed class PointerTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IDragHandler
    {
        internal readonly Subject<PointerEventData> down = new Subject<PointerEventData>(), up = new Subject<PointerEventData>(),
            enter = new Subject<PointerEventData>(), exit = new Subject<PointerEventData>(), drag = new Subject<PointerEventData>();

        internal static PointerTrigger Of(Component c) => c.GetComponent<PointerTrigger>() ?? c.gameObject.AddComponent<PointerTrigger>();

        public void OnPointerDown(PointerEventData e) => down.OnNext(e);
        public void OnPointerUp(PointerEventData e) => up.OnNext(e);
        public void OnPointerEnter(PointerEventData e) => enter.OnNext(e);
        public void OnPointerExit(PointerEventData e) => exit.OnNext(e);
        public void OnDrag(PointerEventData e) => drag.OnNext(e);

        // The streams end with the object.
        void OnDestroy()
        {
            foreach (var s in new[] { down, up, enter, exit, drag })
                s.OnCompleted();
        }
    }
}
