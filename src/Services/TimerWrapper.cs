/*
 * Adapts a System.Timers.Timer to ITimerWrapper, forwarding its Elapsed events with the original
 * sender and exposing Start, Stop and Enabled.
 */
using System.Timers;

namespace Monetization.Services
{
    public class TimerWrapper : ITimerWrapper
    {
        private readonly Timer _wrappedTimer;

        public TimerWrapper(Timer wrappedTimer)
        {
            _wrappedTimer = wrappedTimer;
            // Hooked once in the constructor, so handlers added to Elapsed later still receive
            // ticks.
            _wrappedTimer.Elapsed += (s, e) =>
            {
                Elapsed?.Invoke(s, e);
            };
        }

        public event ElapsedEventHandler Elapsed;

        public void Start() => _wrappedTimer.Start();
        public void Stop() => _wrappedTimer.Stop();

        public bool IsEnabled { get { return _wrappedTimer.Enabled; } set { _wrappedTimer.Enabled = value; } }
    }
}
