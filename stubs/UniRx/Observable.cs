// Stand-in for UniRx's Observable (UniRx) as the game uses it in Unity: Interval on the frame clock, on the main
// thread. It hands on to System.Reactive's Observable.Interval on a virtual-time scheduler that
// UnityEngine.Engine.FrameWork advances by Time.deltaTime each frame. Subscribe comes from System.Reactive.
using System;
using System.Reactive.Concurrency;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<long> Interval(TimeSpan period)
        {
            return System.Reactive.Linq.Observable.Interval(period, FrameScheduler.Instance);
        }
    }

    /// <summary>The frame clock: virtual time that moves only when a frame runs.</summary>
    internal static class FrameScheduler
    {
        public static readonly HistoricalScheduler Instance = new HistoricalScheduler();

        private static readonly DateTimeOffset StartTime = Instance.Clock;

        // Frame time summed in double, so many small steps do not drift from the frame clock.
        private static double _seconds;

        static FrameScheduler()
        {
            Engine.FrameWork += () =>
            {
                _seconds += Time.deltaTime;
                var target = StartTime.AddTicks((long) Math.Round(_seconds * TimeSpan.TicksPerSecond));
                if (target > Instance.Clock)
                {
                    Instance.AdvanceTo(target);
                }
            };
        }
    }
}
