using System;

namespace Monetization.Model
{
    /// <summary>
    /// Runs an action at a fixed interval until stopped.
    /// </summary>
    public interface IPeriodicScheduler
    {
        void Start(TimeSpan interval, Action action);

        void Stop();
    }
}
