/*
 * Turns discount-offer shows and payment choices into MegaPackEverywhere split-test analytics
 * events. Each event is tagged with the user's test group and uses the same event types as the
 * plain offer sender.
 */
using Analytics;
using Analytics.Events.FVC.SplitTests.MegaPackEverywhere;
using Monetization.Payments;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Services.AnalyticsSenders
{
    public class MegaPackEverywhereDiscountOfferAnalyticsSender : IDiscountOfferAnalyticsSender
    {
        private readonly IAnalytics _analytics;

        public MegaPackEverywhereDiscountOfferAnalyticsSender(IAnalytics analytics)
        {
            _analytics = analytics;
        }

        public void SendShowDiscountOfferEvent(string packName)
        {
            // The group is looked up on each call rather than stored, so every event carries the
            // group current at send time.
            _analytics.HandleEvent(new ShowOfferEvent(SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>()));
        }

        public void SendPaySelectedDiscountEvent(IOffer offer, string paymentSystem)
        {
            _analytics.HandleEvent(new PaySelectedEvent(SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>(), paymentSystem));
        }
    }
}
