/*
 * Counts down from a fixed starting span in one-second steps driven by a wrapped timer, and
 * reports each new remaining time through CountdownTimeChanged. StartCountdown resets the span,
 * reports it, subscribes to the timer and starts it. Each tick subtracts a second until zero; the
 * tick after reaching zero calls StopCountdown, which stops and unsubscribes the timer and reports
 * zero.
 */
using System;
using Common;
using Monetization.Services;

namespace Monetization.Model
{
    public class CountdownModel : ICountdownModel
    {
        private readonly ITimerWrapper _timerWrapper;
        private readonly TimeSpan _defaultTimerCount;
        private TimeSpan _countdownTime;

        public CountdownModel(ITimerWrapper timerWrapper, TimeSpan defaultTimerCount)
        {
            _timerWrapper = timerWrapper;
            _defaultTimerCount = defaultTimerCount;
        }

        public void StartCountdown()
        {
            _countdownTime = _defaultTimerCount;
            OnCountdownTimeChanged(_countdownTime);
            _timerWrapper.Elapsed += TimerTick;
            _timerWrapper.Start();
        }

        public void StopCountdown()
        {
            _timerWrapper.Stop();
            _timerWrapper.Elapsed -= TimerTick;
            _countdownTime = TimeSpan.Zero;
            OnCountdownTimeChanged(_countdownTime);
        }

        public event Action<TimeSpan> CountdownTimeChanged;

        private void TimerTick(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Example: starting at 3 s, ticks report 2, 1 and 0 s; the fourth tick finds zero and
            // stops, reporting zero once more.
            if (_countdownTime > TimeSpan.Zero)
            {
                _countdownTime -= TimeSpan.FromSeconds(1);
                OnCountdownTimeChanged(_countdownTime);
            }
            else
            {
                StopCountdown();
            }
        }

        protected virtual void OnCountdownTimeChanged(TimeSpan countdownTime)
        {
            CountdownTimeChanged?.Invoke(countdownTime);
        }
    }
}
