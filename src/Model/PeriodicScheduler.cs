/*
 * Runs an action repeatedly on a System.Threading timer, first after one interval and then every
 * interval.
 */
using System;
using System.Threading;

namespace Monetization.Model
{
    public class PeriodicScheduler : IPeriodicScheduler
    {
        private Timer _timer;

        public void Start(TimeSpan interval, Action action)
        {
            // A second Start while running is ignored, keeping the first interval and action.
            if (_timer == null)
            {
                _timer = new Timer((_) => action(), null, interval, interval);
            }
        }

        public void Stop()
        {
            // Disposing stops the timer and releases it.
            _timer?.Dispose();
            _timer = null;
        }
    }
}
