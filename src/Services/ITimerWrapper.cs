/*
 * Puts timer start, stop, an enabled flag and the System.Timers Elapsed event behind an interface.
 */
using System.Timers;

namespace Monetization.Services
{
    public interface ITimerWrapper
    {
        void Start();

        void Stop();

        bool IsEnabled { get; set; }

        event ElapsedEventHandler Elapsed;
    }
}
