/*
 * Turns offer shows and payment choices into MegaPackEverywhere split-test analytics events tagged
 * with the user's test group; the discount sender builds the same event types.
 */
using Analytics;
using Analytics.Events.FVC.SplitTests.MegaPackEverywhere;
using Monetization.Payments;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Services.AnalyticsSenders
{
    public class MegaPackEverywhereOfferAnalyticsSender : IOfferAnalyticsSender
    {
        private readonly IAnalytics _analytics;

        public MegaPackEverywhereOfferAnalyticsSender(IAnalytics analytics)
        {
            _analytics = analytics;
        }

        public void SendShowOfferEvent(string packName, string source = null)
        {
            // The test group is fetched fresh on each call, so a group change shows up in the next
            // event sent.
            _analytics.HandleEvent(new ShowOfferEvent(SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>()));
        }

        public void SendPaySelectedEvent(IOffer offer, string paymentSystem, string source = null)
        {
            // paymentSystem goes into the event alongside the group looked up on this call.
            _analytics.HandleEvent(new PaySelectedEvent(SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>(), paymentSystem));
        }
    }
}
