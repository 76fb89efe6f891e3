/*
 * Runs real timers against the countdown model and the periodic scheduler, then waits and sleeps
 * on wall-clock time before checking what was observed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using Monetization.Model;
using Monetization.Services;
using Xunit;

namespace Monetization.Tests
{
    public class TimingTests
    {
        [Fact]
        public void CountdownTicksDownToZeroAndStopsItsTimer()
        {
            // A 50 ms tick against a 2 second countdown lets the test finish quickly.
            var timer = new TimerWrapper(new System.Timers.Timer(50));
            var countdown = new CountdownModel(timer, TimeSpan.FromSeconds(2));
            var seen = new List<TimeSpan>();
            countdown.CountdownTimeChanged += t =>
            {
                // The handler runs on timer threads, so additions to the shared list are locked.
                lock (seen)
                {
                    seen.Add(t);
                }
            };

            countdown.StartCountdown();

            Assert.True(Wait.Until(() => !timer.IsEnabled));
            // The extra sleep gives any late notification time to reach seen before the
            // comparison.
            Thread.Sleep(150);
            // Values are truncated to whole seconds: four notifications are expected, with zero
            // reported twice.
            Assert.Equal(new[] { 2, 1, 0, 0 }, seen.ConvertAll(t => (int)t.TotalSeconds));
        }

        [Fact]
        public void PeriodicSchedulerRepeatsTheFirstActionUntilStopped()
        {
            var scheduler = new PeriodicScheduler();
            int first = 0, second = 0;

            scheduler.Start(TimeSpan.FromMilliseconds(20), () => Interlocked.Increment(ref first));
            // A second Start while the first is running is expected to have no effect: second must
            // stay 0.
            scheduler.Start(TimeSpan.FromMilliseconds(20), () => Interlocked.Increment(ref second));
            Assert.True(Wait.Until(() => Volatile.Read(ref first) >= 3));
            scheduler.Stop();
            // The sleep lets a callback already in flight finish; the count taken afterwards must
            // then hold steady over the next 100 ms.
            Thread.Sleep(50);
            var stoppedAt = Volatile.Read(ref first);
            Thread.Sleep(100);

            Assert.Equal(stoppedAt, Volatile.Read(ref first));
            Assert.Equal(0, second);
        }
    }
}
