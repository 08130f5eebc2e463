// Stand-in for UniRx's Observable factories and operators, Subscribe and AddTo: the operators hand on
// to System.Reactive; timers run on the engine's clocks (FrameDriver).
using System;
using System.Collections.Generic;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        // 0 once dueTime has passed on the scheduler's clock (scaled time by default).
        public static IObservable<long> Timer(TimeSpan dueTime, IScheduler scheduler = null) => OnClock(scheduler, dueTime, null);

        // 0, 1, 2... every period on the scheduler's clock (scaled time by default).
        public static IObservable<long> Interval(TimeSpan period, IScheduler scheduler = null) => OnClock(scheduler, period, period);

        // Due times count from the engine clock at subscription, whatever the update order.
        static IObservable<long> OnClock(IScheduler scheduler, TimeSpan dueTime, TimeSpan? period)
        {
            var clock = (EngineScheduler)(scheduler ?? Scheduler.MainThread);
            return Rx.Defer(() => period == null
                ? Rx.Timer(clock.Now + dueTime, clock.Virtual)
                : Rx.Timer(clock.Now + dueTime, period.Value, clock.Virtual));
        }

        // 0, 1, 2... once a frame.
        public static IObservable<long> EveryUpdate()
        {
            return Rx.Defer(() =>
            {
                long frame = 0;
                return Rx.Select(FrameDriver.Get().updates, _ => frame++);
            });
        }

        // The value at once, then each change seen once a frame; ends when the (Unity) source is destroyed.
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> property)
            where TSource : class
        {
            return Rx.Create<TProperty>(observer =>
            {
                var last = property(source);
                observer.OnNext(last);
                return EveryUpdate().Subscribe(_ =>
                {
                    if (source is UnityEngine.Object o && !o)
                        observer.OnCompleted();
                    else
                    {
                        var value = property(source);
                        if (!EqualityComparer<TProperty>.Default.Equals(last, value))
                            observer.OnNext(last = value);
                    }
                });
            });
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
        public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) => Rx.Select(source, selector);
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);
        public static IObservable<T> Skip<T>(this IObservable<T> source, int count) => Rx.Skip(source, count);
        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) => Rx.StartWith(source, value);
        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) => Rx.Select(source, _ => Unit.Default);

        // The action runs on each subscription, before the source is subscribed.
        public static IObservable<T> DoOnSubscribe<T>(this IObservable<T> source, Action action)
        {
            return Rx.Defer(() =>
            {
                action();
                return source;
            });
        }

        // Each value with the one before it, from the second value on.
        public static IObservable<Pair<T>> Pairwise<T>(this IObservable<T> source)
        {
            return Rx.Create<Pair<T>>(observer =>
            {
                bool any = false;
                T previous = default;
                return source.Subscribe(System.Reactive.Observer.Create<T>(value =>
                {
                    var pair = new Pair<T>(previous, value);
                    previous = value;
                    if (any)
                        observer.OnNext(pair);
                    any = true;
                }, observer.OnError, observer.OnCompleted));
            });
        }

        // Ends when the component's GameObject is disabled or destroyed.
        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component component)
        {
            return component ? Rx.TakeUntil(source, LifetimeTrigger.Of(component).disabled) : Rx.Empty<T>();
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => System.ObservableExtensions.Subscribe(source, onNext);

        // Disposed when the component's GameObject is destroyed.
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component)
                LifetimeTrigger.Of(component).disposeOnDestroy.Add(disposable);
            else
                disposable.Dispose();
            return disposable;
        }

        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }
    }
}
