/*
 * Wraps UniRx timers so callers pass seconds as a double and receive a Unit stream that hides the
 * tick value.
 */
using System;
using UniRx;
using UnityEngine;

public static class Rx
{
    public static IObservable<Unit> Timer(double dueTime)
    {
        return
            Observable
                .Timer(TimeSpan.FromSeconds(dueTime))
                .AsUnitObservable();
    }

    /// <summary>
    /// Same one-shot timer, but the stream completes without firing if the given behaviour is
    /// disabled before dueTime elapses.
    /// </summary>
    public static IObservable<Unit> Timer(double dueTime, MonoBehaviour mb)
    {
        return
            Observable
                .Timer(TimeSpan.FromSeconds(dueTime))
                .TakeUntilDisable(mb)
                .AsUnitObservable();
    }

    /// <summary>
    /// Fires every period seconds until unsubscribed; the first tick comes after one full period,
    /// not immediately.
    /// </summary>
    public static IObservable<Unit> Interval(double period)
    {
        return
            Observable
                .Interval(TimeSpan.FromSeconds(period))
                .AsUnitObservable();
    }
}
