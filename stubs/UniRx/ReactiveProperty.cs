// Stand-in for UniRx's ReactiveProperty<T> and its serializable Int/Bool/Float/Vector2 forms: a value
// that the engine's serializer copies ("value"), and a stream of it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        [SerializeField]
        T value;
        [NonSerialized]
        Subject<T> changed;

        public ReactiveProperty()
        {
        }

        public ReactiveProperty(T initialValue) => value = initialValue;

        // A set notifies only on change.
        public T Value
        {
            get => value;
            set
            {
                if (!EqualityComparer<T>.Default.Equals(this.value, value))
                    SetValueAndForceNotify(value);
            }
        }

        public void SetValueAndForceNotify(T value)
        {
            this.value = value;
            changed?.OnNext(value);
        }

        // The current value at once, then each change.
        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(value);
            return (changed ??= new Subject<T>()).Subscribe(observer);
        }
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
    }

    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty()
        {
        }

        public BoolReactiveProperty(bool initialValue) : base(initialValue)
        {
        }
    }

    [Serializable]
    public class FloatReactiveProperty : ReactiveProperty<float>
    {
    }

    [Serializable]
    public class Vector2ReactiveProperty : ReactiveProperty<Vector2>
    {
    }
}
