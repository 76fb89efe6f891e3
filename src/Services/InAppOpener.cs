/*
 * Opens the in-app payment view for a payment link, guarded by a 12-second loading timeout. Each
 * OpenInApp builds a fresh timer and InAppPaymentModel, reports the loading start, builds the view
 * model with pack-specific texts and navigates to it. If the model's timeout interrupt fires, the
 * link is opened through the URL opener instead and CloseInApp closes the view.
 */
using System;
using System.Timers;
using Analytics;
using Analytics.Events.FVC.SplitTests.FvcInApp;
using Common.Interfaces;
using Common.Services;
using Common.Tools.Web;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Services.TextProviders.InApp;
using Monetization.ViewModels;

namespace Monetization.Services
{
    public class InAppOpener : IInAppOpener
    {
        /// <summary>
        /// Milliseconds, as System.Timers.Timer.Interval expects: 12000 ms is 12 s.
        /// </summary>
        private const double InAppLoadingTimeout = 12000;

        private readonly INavigator _navigator;
        private readonly IThreadDispatcher _dispatcher;
        private readonly IUrlOpener _urlOpener;
        private readonly IAnalytics _analytics;
        private readonly IInAppPaymentTextProviderFactory _inAppPaymentTextProviderFactory;

        /// <summary>
        /// Only the latest view model is kept, so CloseInApp closes the most recently opened view.
        /// </summary>
        private IInAppPaymentViewModel _inAppPaymentViewModel;

        public InAppOpener(INavigator navigator, IThreadDispatcher dispatcher,
            IUrlOpener urlOpener, IAnalytics analytics, IInAppPaymentTextProviderFactory inAppPaymentTextProviderFactory)
        {
            _navigator = navigator;
            _dispatcher = dispatcher;
            _urlOpener = urlOpener;
            _analytics = analytics;
            _inAppPaymentTextProviderFactory = inAppPaymentTextProviderFactory;
        }

        public void OpenInApp(string paymentLink, PackType packType, OfferType offerType)
        {
            var timer = new Timer()
            {
                Interval = InAppLoadingTimeout,
            };

            var inAppPaymentModel = new InAppPaymentModel(_dispatcher, new TimerWrapper(timer), _analytics,
                new DateTimeProvider(), paymentLink, packType, offerType, CloseInApp);
            // On timeout the payment link is opened through the URL opener as a fallback to the
            // in-app view.
            inAppPaymentModel.OpeningInAppInterrupted += (s,e) => _urlOpener.OpenUrl(new Uri(paymentLink));
            _analytics.HandleEvent(new StartLoadingEvent(packType.ToAnalyticsString()));
            var inAppPaymentTextProvider = _inAppPaymentTextProviderFactory.GetTextProvider(packType);
            _inAppPaymentViewModel = new InAppPaymentViewModel(inAppPaymentTextProvider, inAppPaymentModel);
            _navigator.NavigateTo(_inAppPaymentViewModel);
        }

        void CloseInApp()
        {
            // Null until the first OpenInApp; closing before then does nothing.
            if (_inAppPaymentViewModel != null)
            {
                _navigator.CloseByInstance(_inAppPaymentViewModel);
            }
        }
    }
}
