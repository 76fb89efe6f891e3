/*
 * Tests the in-app payment window from opening to its end: InAppOpener showing the window, the
 * view model's commands driving InAppPaymentModel, and the model's analytics events, browser
 * fallback and timer. The recording doubles live in fields, and xUnit builds a new instance for
 * each test, so no test sees another's records. The timeout happens only when a test calls Fire on
 * the timer it passed to the model.
 */
using System;
using System.Linq;
using Analytics.Events.FVC.SplitTests.FvcInApp;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Services;
using Monetization.Services.TextProviders.InApp;
using Monetization.ViewModels;
using Xunit;

namespace Monetization.Tests
{
    public class InAppPaymentTests
    {
        private const string Link = "https://checkout.example/subtitles";

        private readonly RecordingNavigator _navigator = new RecordingNavigator();
        private readonly RecordingDispatcher _dispatcher = new RecordingDispatcher();
        private readonly RecordingUrlOpener _urlOpener = new RecordingUrlOpener();
        private readonly RecordingAnalytics _analytics = new RecordingAnalytics();

        [Fact]
        public void OpenerShowsTheCheckoutAndAPageLoadedInTimeCountsAsSuccess()
        {
            new InAppOpener(_navigator, _dispatcher, _urlOpener, _analytics, new InAppPaymentTextProviderFactory())
                .OpenInApp(Link, PackType.SubtitlesPack, OfferType.Lifetime);
            var window = Assert.IsType<InAppPaymentViewModel>(Assert.Single(_navigator.Shown));
            Assert.Equal(new Uri(Link), window.TargetUrl);
            // Opening sends one StartLoadingEvent before any command runs.
            Assert.IsType<StartLoadingEvent>(Assert.Single(_analytics.Events));

            // Load start and completion come before any timer fire, so the page counts as loaded
            // in time.
            window.LoadingStartedCommand.Execute(null);
            window.LoadCompletedCommand.Execute(null);

            Assert.False(window.IsAnimationVisible);
            // The success event names the pack as "subtitles_pack" for PackType.SubtitlesPack.
            Assert.Equal("subtitles_pack", Assert.IsType<SuccessLoadingEvent>(_analytics.Events.Last()).Parameters["packType"]);
            // A page loaded in time opens no browser and closes no window.
            Assert.Empty(_urlOpener.Opened);
            Assert.Empty(_navigator.Closed);
        }

        [Fact]
        public void TimeoutFallsBackToTheBrowserClosesTheWindowAndReportsFailureOnce()
        {
            var timer = new ManualTimer();
            int windowClosed = 0;
            var model = new InAppPaymentModel(_dispatcher, timer, _analytics, new FixedClock(), Link,
                PackType.SubtitlesPack, OfferType.Lifetime, () => windowClosed++);
            // The test subscribes its own fallback: on interruption it opens the model's link in
            // the recording URL opener.
            model.OpeningInAppInterrupted += (s, e) => _urlOpener.OpenUrl(new Uri(((InAppPaymentModel)s).TargetLink));
            var window = new InAppPaymentViewModel(new SubtitlePackInAppPaymentTextProvider(), model);

            window.LoadingStartedCommand.Execute(null);
            // Starting the load enables the timer.
            Assert.True(timer.IsEnabled);
            // Two fires, a late load and a close check that the timeout acts once: one browser
            // open, one window close, one failure event and one dispatch.
            timer.Fire();
            timer.Fire();
            window.LoadCompletedCommand.Execute(null);
            window.ClosedCommand.Execute(null);

            Assert.Equal(new[] { new Uri(Link) }, _urlOpener.Opened);
            Assert.Equal(1, windowClosed);
            // Exactly one dispatch happened, at Send priority.
            Assert.Equal(Common.Interfaces.ThreadDispatcherPriority.Send, Assert.Single(_dispatcher.Priorities));
            Assert.IsType<FailureLoadingEvent>(Assert.Single(_analytics.Events));
            Assert.False(timer.IsEnabled);
        }

        [Fact]
        public void WindowClosedByTheUserEndsTheAttemptWithoutFallback()
        {
            var timer = new ManualTimer();
            var model = new InAppPaymentModel(_dispatcher, timer, _analytics, new FixedClock(), Link,
                PackType.SubtitlesPack, OfferType.Lifetime, () => { });
            model.OpeningInAppInterrupted += (s, e) => _urlOpener.OpenUrl(new Uri(Link));
            var window = new InAppPaymentViewModel(new SubtitlePackInAppPaymentTextProvider(), model);

            window.LoadingStartedCommand.Execute(null);
            // Closing before the timeout stops the timer, so the later Fire brings no fallback and
            // no analytics events, not even a failure.
            window.ClosedCommand.Execute(null);
            timer.Fire();

            Assert.False(timer.IsEnabled);
            Assert.Empty(_urlOpener.Opened);
            Assert.Empty(_analytics.Events);
        }
    }
}
