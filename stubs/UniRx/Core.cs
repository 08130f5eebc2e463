// Stand-in for UniRx's core types (Unit, ISubject, Subject, CompositeDisposable, Pair, IScheduler,
// Scheduler, MessageBroker); the work is handed on to System.Reactive, which the game never sees.
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Rx = System.Reactive;

namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default;
    }

    public interface ISubject<T> : IObserver<T>, IObservable<T>
    {
    }

    public class Subject<T> : ISubject<T>
    {
        readonly Rx.Subjects.Subject<T> inner = new Rx.Subjects.Subject<T>();

        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
    }

    // Clear disposes what it holds and stays usable; after Dispose, adds are disposed at once.
    public class CompositeDisposable : IDisposable
    {
        readonly Rx.Disposables.CompositeDisposable inner = new Rx.Disposables.CompositeDisposable();

        public void Add(IDisposable item) => inner.Add(item);
        public void Clear() => inner.Clear();
        public void Dispose() => inner.Dispose();
    }

    public struct Pair<T>
    {
        public readonly T Previous, Current;

        public Pair(T previous, T current)
        {
            Previous = previous;
            Current = current;
        }
    }

    // A clock for timers: only the engine's two clocks exist (see EngineScheduler).
    public interface IScheduler
    {
    }

    public static class Scheduler
    {
        internal static readonly IScheduler MainThread = new EngineScheduler(false);
        public static readonly IScheduler MainThreadIgnoreTimeScale = new EngineScheduler(true);
    }

    // The engine's scaled (Time.time) or unscaled clock: a virtual-time scheduler of the frame driver.
    sealed class EngineScheduler : IScheduler
    {
        readonly bool unscaled;

        internal EngineScheduler(bool unscaled) => this.unscaled = unscaled;

        internal Rx.Concurrency.IScheduler Virtual => unscaled ? FrameDriver.Get().unscaled : FrameDriver.Get().scaled;
        internal DateTimeOffset Now => FrameDriver.At(unscaled ? UnityEngine.Time.unscaledTime : UnityEngine.Time.time);
    }

    // Messages by their static type: Receive<T> gets what Publish<T> sends.
    public class MessageBroker
    {
        public static readonly MessageBroker Default = new MessageBroker();

        readonly Dictionary<Type, object> subjects = new Dictionary<Type, object>();

        public void Publish<T>(T message)
        {
            if (subjects.TryGetValue(typeof(T), out var subject))
                ((Subject<T>)subject).OnNext(message);
        }

        public IObservable<T> Receive<T>()
        {
            if (!subjects.TryGetValue(typeof(T), out var subject))
                subjects[typeof(T)] = subject = new Subject<T>();
            return ((Subject<T>)subject).AsObservable();
        }
    }
}
