using System;

namespace Monetization.Model
{
    /// <summary>
    /// Counts down from its start time, reporting the time left each second.
    /// </summary>
    public interface ICountdownModel
    {
        event Action<TimeSpan> CountdownTimeChanged;

        void StartCountdown();

        void StopCountdown();
    }
}
