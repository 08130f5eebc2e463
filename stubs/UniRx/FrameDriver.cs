// Stand-in for UniRx's MainThreadDispatcher and its destroy/disable triggers: a hidden kept behaviour
// that runs timers on the engine's clocks and EveryUpdate, and a trigger component.
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Runtime.ExceptionServices;
using UnityEngine;
using RxSubject = System.Reactive.Subjects.Subject<UniRx.Unit>;

namespace UniRx
{
    sealed class FrameDriver : MonoBehaviour
    {
        static FrameDriver current;
        // Triggers whose OnDestroy may never come (added to an object not awake).
        static readonly List<LifetimeTrigger> watched = new List<LifetimeTrigger>();

        internal readonly HistoricalScheduler scaled = new HistoricalScheduler(At(Time.time));
        internal readonly HistoricalScheduler unscaled = new HistoricalScheduler(At(Time.unscaledTime));
        internal readonly RxSubject updates = new RxSubject();

        internal static DateTimeOffset At(float seconds) => DateTimeOffset.UnixEpoch + TimeSpan.FromSeconds(seconds);

        // Made on first use, and again (fresh clocks) once the engine has destroyed it.
        internal static FrameDriver Get()
        {
            if (!current)
            {
                var go = new GameObject("[UniRx]");
                current = go.AddComponent<FrameDriver>();
                DontDestroyOnLoad(go);
            }
            return current;
        }

        internal static void Watch(LifetimeTrigger trigger)
        {
            Get();
            watched.Add(trigger);
        }

        // Errors are rethrown for the engine to report once the frame's work is done.
        void Update()
        {
            var errors = new List<Exception>();
            Advance(scaled, Time.time, errors);
            Advance(unscaled, Time.unscaledTime, errors);
            try
            {
                updates.OnNext(Unit.Default);
            }
            catch (Exception e)
            {
                errors.Add(e);
            }
            foreach (var t in watched.ToArray())
                if (!t && watched.Remove(t))
                    t.End();
            if (errors.Count > 0)
                ExceptionDispatchInfo.Throw(errors.Count == 1 ? errors[0] : new AggregateException(errors));
        }

        // Runs what is due by the engine clock (within 10 us, for float rounding); a throwing timer
        // does not stop the others.
        static void Advance(HistoricalScheduler scheduler, float seconds, List<Exception> errors)
        {
            var to = At(seconds) + TimeSpan.FromTicks(100);
            while (to >= scheduler.Now)
            {
                try
                {
                    scheduler.AdvanceTo(to);
                    return;
                }
                catch (Exception e)
                {
                    scheduler.Stop();
                    errors.Add(e);
                }
            }
        }
    }

    // On a GameObject for AddTo (disposes on destroy) and TakeUntilDisable (signals disable or destroy).
    sealed class LifetimeTrigger : MonoBehaviour
    {
        internal readonly RxSubject disabled = new RxSubject();
        internal readonly CompositeDisposable disposeOnDestroy = new CompositeDisposable();
        bool awake;

        internal static LifetimeTrigger Of(Component component)
        {
            var trigger = component.GetComponent<LifetimeTrigger>();
            if (trigger != null)
                return trigger;
            trigger = component.gameObject.AddComponent<LifetimeTrigger>();
            if (!trigger.awake)
                FrameDriver.Watch(trigger);
            return trigger;
        }

        internal void End()
        {
            disabled.OnNext(Unit.Default);
            disposeOnDestroy.Dispose();
        }

        void Awake() => awake = true;
        void OnDisable() => disabled.OnNext(Unit.Default);
        void OnDestroy() => End();
    }
}
