/*
 * Guards one in-app payment window against a loading timeout. StartOpeningInApp must run first: it
 * hooks the timer's Elapsed to InterruptOpeningInApp, starts the timer and records the open time
 * that LoadCompleted later measures from. Each outcome method claims the shared finalized flag and
 * stops the timer. An interrupt also raises OpeningInAppInterrupted, closes the window through the
 * dispatcher and reports a loading failure. A user close only stops the timer, and a completed
 * load reports the load time in seconds.
 */
using System;
using System.Timers;
using Analytics;
using Analytics.Events.FVC.SplitTests.FvcInApp;
using Common.Interfaces;
using Common.Services;
using Monetization.Payments;
using Monetization.Services;

namespace Monetization.Model
{
    /// <summary>
    /// Tracks one attempt to open the in-app payment window, racing a loading timeout against load
    /// completion or a user close; only the first of timeout, load or close takes effect.
    /// </summary>
    public class InAppPaymentModel
    {
        /// <summary>
        /// Static, so the flag checks of every instance serialize on this one lock.
        /// </summary>
        private static readonly object _lock = new object();
        private readonly IThreadDispatcher _applicationDispatcher;
        private readonly Action _closeInApp;


        private readonly IAnalytics _analytics;
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly ITimerWrapper _predeterminedLoadingTimer;
        private readonly OfferType _offerType;
        private readonly PackType _packType;
        private DateTime _inAppOpenTimestamp;
        /// <summary>
        /// Set once by whichever outcome method wins and never cleared, so each model handles one
        /// opening.
        /// </summary>
        private bool _finalized;

        public event EventHandler OpeningInAppInterrupted;

        public InAppPaymentModel(IThreadDispatcher applicationDispatcher,
                                 ITimerWrapper predeterminedLoadingTimer,
                                 IAnalytics analytics,
                                 IDateTimeProvider dateTimeProvider,
                                 string link,
                                 PackType packType,
                                 OfferType offerType,
                                 Action closeInApp)
        {
            _applicationDispatcher = applicationDispatcher;
            _predeterminedLoadingTimer = predeterminedLoadingTimer;
            _analytics = analytics;
            _dateTimeProvider = dateTimeProvider;
            _packType = packType;
            _offerType = offerType;
            _closeInApp = closeInApp;
            TargetLink = link;
        }

        public string TargetLink { get; set; }

        public void StartOpeningInApp()
        {
            // The timer thread reaches InterruptOpeningInApp here; if load or close already won,
            // the finalized check turns it into a no-op.
            _predeterminedLoadingTimer.Elapsed += (s, e) =>
            {
                InterruptOpeningInApp();

            };
            _predeterminedLoadingTimer.Start();
            // Recorded after the timer starts; LoadCompleted subtracts it to get the load time.
            _inAppOpenTimestamp = _dateTimeProvider.Now;
        }

        public void InterruptOpeningInApp()
        {
            // Only the flag flip is locked; the effects below run once, outside the lock, on the
            // winning thread.
            lock (_lock)
            {
                if (_finalized)
                    return;
                _finalized = true;
            }
            _predeterminedLoadingTimer.Stop();
            OpeningInAppInterrupted?.Invoke(this, EventArgs.Empty);
            // The close callback goes through the application dispatcher rather than running on
            // the timer thread.
            _applicationDispatcher.Invoke(ThreadDispatcherPriority.Send, _closeInApp);
            _analytics.HandleEvent(new FailureLoadingEvent(_packType.ToAnalyticsString()));
        }

        public void InAppClosed()
        {
            lock (_lock)
            {
                if (_finalized)
                    return;
                _finalized = true;
            }
            _predeterminedLoadingTimer.Stop();
        }

        /// <summary>
        /// Sets the finalized flag, so a timeout racing it neither reports a failure nor closes the
        /// loaded window; it stops the timer and reports success.
        /// </summary>
        public void LoadCompleted()
        {
            lock (_lock)
            {
                if (_finalized)
                    return;
                _finalized = true;
            }

            // Example: opened 4.8 s earlier, TotalSeconds 4.8 is cast to int and reported as 4.
            TimeSpan inAppOpenedTime = _dateTimeProvider.Now.Subtract(_inAppOpenTimestamp);

            _predeterminedLoadingTimer.Stop();
            _analytics.HandleEvent(new SuccessLoadingEvent(_packType.ToAnalyticsString(), (int)inAppOpenedTime.TotalSeconds));
        }

        public void SelectPaymentSystem(string paymentSystem)
        {

        }
    }
}
