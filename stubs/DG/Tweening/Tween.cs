// Stand-in for DOTween's core: Tween with its chained settings, TweenParams, DOTween.Kill/Complete,
// DOVirtual, and the hidden kept MonoBehaviour that steps every tween once per frame.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace DG.Tweening
{
    // 0 (a field never set) means DOTween's default ease, OutQuad.
    public enum Ease
    {
        Linear = 1,
        InOutSine,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public class Tween
    {
        internal object id;
        internal bool unscaled, relative, started, dead;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal UnityEngine.Object target;
        internal Action onComplete, begin;
        internal Action<float> apply;

        // A playing tween from the value read at its start (after the delay) to end.
        internal static Tween To<T>(UnityEngine.Object target, Func<T> get, Action<T> set, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            var t = new Tween { target = target, duration = duration };
            T start = default, to = end;
            t.begin = () =>
            {
                start = get();
                to = t.relative ? add(start, end) : end;
            };
            t.apply = k => set(lerp(start, to, k));
            DOTween.Add(t);
            return t;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tween SetId(object id)
        {
            this.id = id;
            return this;
        }

        public Tween SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }

        public Tween SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tween SetRelative()
        {
            relative = true;
            return this;
        }

        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        // -1 loops forever; 0 counts as 1.
        public Tween SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            this.loopType = loopType;
            return this;
        }

        public Tween SetAs(TweenParams p)
        {
            id = p.id;
            unscaled = p.unscaled;
            return this;
        }

        public void Kill()
        {
            dead = true;
        }

        // Safe mode: a destroyed target kills its tween quietly.
        bool TargetGone()
        {
            if (!ReferenceEquals(target, null) && target == null)
                dead = true;
            return dead;
        }

        void Begin()
        {
            if (!started)
            {
                started = true;
                begin?.Invoke();
            }
        }

        internal void Step(float dt)
        {
            if (TargetGone())
                return;
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 1e-5f)
                    return;
                dt = Math.Max(0, -delay);
                delay = 0;
            }
            Begin();
            elapsed += dt;
            // A small margin (as for the delay) so that frame times summing to the duration finish it.
            if (loops >= 0 && elapsed >= duration * loops - 1e-5f)
            {
                Complete();
                return;
            }
            float n = duration > 0 ? elapsed / duration : 0;
            int loop = (int)n;
            float f = n - loop;
            apply?.Invoke(Curve(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - f : f));
        }

        // To the end of the last loop (the start for an even Yoyo count), then OnComplete.
        // Infinite loops have no end, as in DOTween.
        internal void Complete()
        {
            if (TargetGone() || loops < 0)
                return;
            Begin();
            dead = true;
            apply?.Invoke(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
            onComplete?.Invoke();
        }

        float Curve(float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutSine:
                    return -0.5f * (MathF.Cos(MathF.PI * t) - 1);
                case Ease.OutBack:
                    const float s = 1.70158f;
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                default:
                    return -t * (t - 2);
            }
        }
    }

    public class TweenParams
    {
        internal object id;
        internal bool unscaled;

        public TweenParams SetId(object id)
        {
            this.id = id;
            return this;
        }

        public TweenParams SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        internal static void Add(Tween t)
        {
            // Made lazily, and again after the engine has destroyed it (its tweens went with it).
            if (runner == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        // Ids match by Equals, targets by reference (DOTween's targetOrId). Kill stops without
        // completing.
        public static void Kill(object id)
        {
            Each(id, t => t.Kill());
        }

        public static void Complete(object id)
        {
            Each(id, t => t.Complete());
        }

        static void Each(object id, Action<Tween> action)
        {
            foreach (var t in tweens.ToArray())
                if (!t.dead && id != null && (id.Equals(t.id) || ReferenceEquals(id, t.target)))
                    action(t);
        }

        // One step of every tween; ones made during the step wait for the next frame.
        static void StepAll()
        {
            Exception error = null;
            foreach (var t in tweens.ToArray())
            {
                try
                {
                    if (!t.dead)
                        t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    t.dead = true;
                    error ??= e;
                }
            }
            tweens.RemoveAll(t => t.dead);
            // The engine logs it, as Unity logs a tween callback's error.
            if (error != null)
                ExceptionDispatchInfo.Throw(error);
        }

        sealed class DOTweenComponent : MonoBehaviour
        {
            void Update()
            {
                if (runner == this)
                    StepAll();
            }

            void OnDestroy()
            {
                if (ReferenceEquals(runner, this))
                    tweens.Clear();
            }
        }
    }

    public static class DOVirtual
    {
        public static Tween Float(float from, float to, float duration, Action<float> onVirtualUpdate)
        {
            return Tween.To(null, () => from, onVirtualUpdate, to, duration, Mathf.LerpUnclamped, (a, b) => a + b);
        }

        // As DOTween's, the call ignores the time scale.
        public static Tween DelayedCall(float delay, Action callback)
        {
            var t = new Tween { duration = delay, unscaled = true, onComplete = callback };
            DOTween.Add(t);
            return t;
        }
    }
}
