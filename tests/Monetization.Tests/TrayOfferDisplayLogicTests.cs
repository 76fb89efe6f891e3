/*
 * Drives the speed pack tray offer display logic through application activation, conversion
 * progress and cross clicks, using a settable clock and a scheduler ticked by hand. Each
 * ShouldShow and ShouldHide raise is recorded as "show" or "hide" in _log, and every rule is
 * checked through the order of that log. The last test ticks the scheduler on another thread while
 * a cross click is still being handled.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Monetization.Model;
using Xunit;

namespace Monetization.Tests
{
    public class TrayOfferDisplayLogicTests
    {
        private readonly TestClock _clock = new TestClock();
        private readonly ManualScheduler _scheduler = new ManualScheduler();
        private readonly List<string> _log = new List<string>();

        /// <summary>
        /// Subscribes before the logic is driven, so every raise lands in _log.
        /// </summary>
        private T Watch<T>(T logic) where T : ISpeedPackTrayOfferDisplayLogic
        {
            logic.ShouldShow += () => _log.Add("show");
            logic.ShouldHide += () => _log.Add("hide");
            return logic;
        }

        /// <summary>
        /// Shared setup with a 10 minute interval and a 0.2 progress increment: deactivation shows
        /// the offer and the cross hides it, giving the two-entry log that later tests extend.
        /// </summary>
        private SpeedPackTrayOfferDisplayLogic ShownThenClosedByCross(double? progress = null)
        {
            var logic = Watch(new SpeedPackTrayOfferDisplayLogic(TimeSpan.FromMinutes(10), 0.2, _clock, _scheduler));
            logic.SetConversionProgress(progress);
            logic.ApplicationDeactivated();
            logic.UserClickedCross();
            Assert.Equal(new[] { "show", "hide" }, _log);
            return logic;
        }

        [Fact]
        public void FactoryLogicShowsTheOfferOnlyWhileTheApplicationIsInactive()
        {
            // The factory-built instance receives no test scheduler, so only activation behaviour
            // is checked here.
            var logic = Watch(new SpeedPackTrayOfferDisplayLogicFactory(TimeSpan.FromMinutes(10), 0.2, _clock).CreateInstance());

            logic.SetConversionProgress(0.1);
            logic.ApplicationDeactivated();
            logic.ApplicationActivated();

            Assert.Equal(new[] { "show", "hide" }, _log);
        }

        [Fact]
        public void AfterTheCrossTheOfferReturnsOnceProgressPassesTheIncrement()
        {
            var logic = ShownThenClosedByCross(0.3);

            // The cross came at progress 0.3; the test expects nothing at 0.45, which is 0.15
            // higher, and a show at 0.55, which is 0.25 higher and beyond the 0.2 increment.
            logic.SetConversionProgress(0.45);
            Assert.Equal(2, _log.Count);
            logic.SetConversionProgress(0.55);

            Assert.Equal(new[] { "show", "hide", "show" }, _log);
        }

        [Fact]
        public void AfterTheCrossThePeriodicCheckReturnsTheOfferOnceTheIntervalPassed()
        {
            ShownThenClosedByCross();
            // The cross click is expected to start the periodic check.
            Assert.True(_scheduler.Running);

            // At 9 minutes the 10 minute interval has not yet passed, so nothing is raised; at 11
            // minutes the tick shows the offer and the scheduler stops.
            _clock.Now = _clock.Now.AddMinutes(9);
            _scheduler.Tick();
            Assert.Equal(2, _log.Count);
            _clock.Now = _clock.Now.AddMinutes(2);
            _scheduler.Tick();

            Assert.Equal(new[] { "show", "hide", "show" }, _log);
            Assert.False(_scheduler.Running);
        }

        [Fact]
        public void CompletedConversionHidesTheOfferForGood()
        {
            var logic = Watch(new SpeedPackTrayOfferDisplayLogic(TimeSpan.FromMinutes(10), 0.2, _clock, _scheduler));
            logic.ApplicationDeactivated();

            // Full conversion is expected to hide the offer, and deactivating the application
            // afterwards must not show it again.
            logic.SetConversionProgress(1.0);
            logic.ApplicationActivated();
            logic.ApplicationDeactivated();

            Assert.Equal(new[] { "show", "hide" }, _log);
        }

        [Fact]
        public async Task PeriodicCheckWaitsForACrossClickInProgress()
        {
            var logic = ShownThenClosedByCross();
            // The interval has already passed, so this tick shows the offer again as the third log
            // entry, ready for a second cross.
            _clock.Now = _clock.Now.AddMinutes(11);
            _scheduler.Tick();
            Task tick = null;
            // Added after Watch's handler, so it runs after "hide" is logged: it starts a tick on
            // another thread and waits up to 300 ms while the cross click is still in progress.
            logic.ShouldHide += () =>
            {
                tick = Task.Run(_scheduler.Tick);
                tick.Wait(300);
            };

            logic.UserClickedCross();

            // The tick must finish within 5 s, and the log must end at the second hide with no
            // further show.
            Assert.Same(tick, await Task.WhenAny(tick, Task.Delay(5000)));
            Assert.Equal(new[] { "show", "hide", "show", "hide" }, _log);
        }
    }
}
