/*
 * Holds validated checkpoint settings and a time provider, and builds a fresh display logic for
 * each call to CreateInstance.
 */
using System;
using Common.Interfaces;

namespace Monetization.Model
{
    public class SpeedPackTrayOfferDisplayLogicFactory : ISpeedPackTrayOfferDisplayLogicFactory
    {
        private readonly TimeSpan _checkpointTimeInterval;
        private readonly double _checkpointProgressIncrement;

        private readonly ICurrentTimeProvider _currentTimeProvider;

        public SpeedPackTrayOfferDisplayLogicFactory(TimeSpan checkpointTimeInterval, double checkpointProgressIncrement, ICurrentTimeProvider currentTimeProvider)
        {
            // Interval must be zero or positive; increment must be above 0 and at most 1.
            if (checkpointTimeInterval.Ticks < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(checkpointTimeInterval));
            }

            if (checkpointProgressIncrement <= 0.0 || checkpointProgressIncrement > 1.0)
            {
                throw new ArgumentOutOfRangeException(nameof(checkpointProgressIncrement));
            }

            _checkpointTimeInterval = checkpointTimeInterval;
            _checkpointProgressIncrement = checkpointProgressIncrement;
            // Not null-checked here; the display logic constructor rejects a null provider when an
            // instance is created.
            _currentTimeProvider = currentTimeProvider;
        }

        public ISpeedPackTrayOfferDisplayLogic CreateInstance()
        {
            // Each instance gets its own PeriodicScheduler, so rechecks of separate instances
            // never share a timer.
            return new SpeedPackTrayOfferDisplayLogic(_checkpointTimeInterval,
                _checkpointProgressIncrement, _currentTimeProvider, new PeriodicScheduler());
        }
    }
}
