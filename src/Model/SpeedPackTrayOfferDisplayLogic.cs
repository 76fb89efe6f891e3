/*
 * Drives a show/hide state machine for the tray offer from three inputs: application activation,
 * conversion progress and cross clicks. Each input updates state and calls StateUpdated, which
 * hides for good at full progress, hides when the app becomes active, and shows when the app is
 * inactive and a checkpoint is reached. A cross click records a checkpoint and starts periodic
 * rechecks, which stop once the offer is shown or conversion completes.
 */
using System;
using Common.Interfaces;

namespace Monetization.Model
{
    /// <summary>
    /// Decides when to show the tray offer during a conversion: only while the application is
    /// inactive, and after a cross click only once enough time has passed or enough progress was
    /// made. All public entry points and the periodic check serialize on one lock.
    /// </summary>
    public class SpeedPackTrayOfferDisplayLogic : ISpeedPackTrayOfferDisplayLogic
    {
        /// <summary>
        /// How often the periodic recheck runs after a cross click.
        /// </summary>
        private readonly TimeSpan _stateUpdateInterval = TimeSpan.FromSeconds(3);

        private readonly TimeSpan _checkpointTimeInterval;
        private readonly double _checkpointProgressIncrement;

        private readonly IPeriodicScheduler _periodicScheduler;
        private readonly ICurrentTimeProvider _currentTimeProvider;

        /// <summary>
        /// Progress and time at the last cross click; checkpoints are measured from them.
        /// </summary>
        private double _lastCloseConversionProgress = 0.0;
        /// <summary>
        /// MinValue makes the time checkpoint count as reached before any cross click, so the first
        /// deactivation can show the offer at once.
        /// </summary>
        private DateTime _lastCloseTime = DateTime.MinValue;

        private readonly object _locker = new object();

        /// <summary>
        /// Starts active, so nothing shows until ApplicationDeactivated is called.
        /// </summary>
        private bool _applicationActive = true;
        private bool _popupDisplayed = false;
        /// <summary>
        /// Null means progress is unknown; null fails both the completion comparison and the
        /// progress-checkpoint comparison.
        /// </summary>
        private double? _conversionProgress = null;
        private bool _conversionCompleted;

        public event Action ShouldShow;
        public event Action ShouldHide;

        public SpeedPackTrayOfferDisplayLogic(TimeSpan checkpointTimeInterval,
                                                                     double checkpointProgressIncrement,
            ICurrentTimeProvider currentTimeProvider,
            IPeriodicScheduler periodicScheduler)
        {
            // Increment must lie strictly between 0 and 1.
            if (checkpointProgressIncrement <= 0.0 || checkpointProgressIncrement >= 1.0)
            {
                throw new ArgumentOutOfRangeException(nameof(checkpointProgressIncrement));
            }

            _currentTimeProvider = currentTimeProvider ?? throw new ArgumentNullException(nameof(currentTimeProvider));
            _periodicScheduler = periodicScheduler ?? throw new ArgumentNullException(nameof(periodicScheduler));

            _checkpointTimeInterval = checkpointTimeInterval;
            _checkpointProgressIncrement = checkpointProgressIncrement;
        }

        public void ApplicationActivated()
        {
            lock (_locker)
            {
                _applicationActive = true;

                StateUpdated();
            }
        }

        public void ApplicationDeactivated()
        {
            lock (_locker)
            {
                _applicationActive = false;

                StateUpdated();
            }
        }

        public void UserClickedCross()
        {
            lock (_locker)
            {
                // Hide throws when the offer is not displayed, so a cross click is only valid
                // while the offer is shown.
                Hide();
                NewCheckpoint();
            }
        }

        public void SetConversionProgress(double? value)
        {
            lock (_locker)
            {
                // Null is accepted; any other value must lie in [0, 1].
                if (value != null && (value < 0.0 || value > 1.0))
                    throw new ArgumentOutOfRangeException(nameof(value));

                _conversionProgress = value;
                StateUpdated();
            }
        }

        private void StateUpdated()
        {
            // Checked first, so a finished conversion wins over the activation state.
            if (_conversionProgress >= 1.0)
            {
                HideForever();
                return;
            }

            if (_applicationActive && _popupDisplayed)
            {
                Hide();
                return;
            }

            // The not-displayed check keeps Show from throwing.
            if (!_applicationActive && !_popupDisplayed && CheckpointAchieved())
            {
                Show();
            }
        }

        private void NewCheckpoint()
        {
            // Unknown progress counts as 0.0 for the next progress checkpoint.
            _lastCloseConversionProgress = _conversionProgress ?? 0.0;
            _lastCloseTime = _currentTimeProvider.GetCurrentDateTime();

            StartPreiodicalChecks();
        }

        private void StopPreiodicalChecks()
        {
            _periodicScheduler.Stop();
        }

        private void StartPreiodicalChecks()
        {
            _periodicScheduler.Start(_stateUpdateInterval, () =>
            {
                lock (_locker)
                {
                    StateUpdated();
                }
            });
        }

        private bool CheckpointAchieved()
        {
            return CheckpointByTime() || CheckpointByProgress();
        }

        private bool CheckpointByProgress()
        {
            // Example: closed at 0.20 with increment 0.25, progress 0.50 gives 0.30 > 0.25, so the
            // offer may show again; 0.45 gives 0.25, which is not enough.
            var actualIncrement = _conversionProgress - _lastCloseConversionProgress;

            return actualIncrement > _checkpointProgressIncrement;
        }

        private bool CheckpointByTime()
        {
            // Elapsed time must be strictly longer than the interval; an equal span does not
            // count.
            return (_currentTimeProvider.GetCurrentDateTime() - _lastCloseTime) > _checkpointTimeInterval;
        }

        private void Show()
        {
            if (_popupDisplayed)
                throw new InvalidOperationException("Popup already displayed");

            // After HideForever has set this flag, no further show happens.
            if (_conversionCompleted)
                return;

            _popupDisplayed = true;
            ShouldShow?.Invoke();

            // Once the offer is shown, rechecks stop; the next cross click restarts them.
            StopPreiodicalChecks();
        }

        private void Hide()
        {
            if (!_popupDisplayed)
                throw new InvalidOperationException("Popup already hidden");

            _popupDisplayed = false;
            ShouldHide?.Invoke();
        }

        private void HideForever()
        {
            // Marks completion so any later update or tick returns early in Show.
            StopPreiodicalChecks();
            _conversionCompleted = true;

            if (_popupDisplayed)
            {
                Hide();
            }
        }
    }
}
