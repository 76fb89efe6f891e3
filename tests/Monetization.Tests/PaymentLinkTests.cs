using System;
using System.Linq;
using System.Net.Http;
using Monetization.Payments;
using Stubs;
using Xunit;

namespace Monetization.Tests
{
    public class PaymentLinkTests
    {
        private static IOffer[] GoldOffers() =>
            new PackOffersFactory(new FixedCurrency()).GetGoldPackOffers(new TestPrices()).ToArray();

        [Fact]
        public void PayPalLinkForAWeeklyGoldOfferCarriesItsTrialFromTheLinkServer()
        {
            var session = Guid.NewGuid();
            var generator = new PayPalLinkGenerator(new FixedEnvironment(), new RecordingAnalytics(),
                new HttpClient(new PayPalLinkServerHandler()), "en-US", new TestPrices());

            var link = generator.GenerateLinkFor(new PaymentInfo(session, GoldOffers()[0]));

            Assert.StartsWith("https://www.paypal.com/cgi-bin/webscr?cmd=_xclick-subscriptions", link);
            Assert.Contains("item_number=dravoto-gold-pack-1-week-sub-promotion", link);
            Assert.Contains("a1=0.95", link);
            Assert.Contains("t1=W", link);
            Assert.Contains("a3=4.95", link);
            Assert.Contains("currency_code=USD", link);
            Assert.Contains("custom=" + session, link);
        }
    }
}
