/*
 * Tests how payment links are built for each store and how payment systems open them. PayPal links
 * come from PayPalLinkGenerator through an HttpClient whose handler answers as the link server,
 * and when that server returns an error the generator gives back a configured default link.
 * FastSpring generators build store URLs from a canonical product id, the offer price, the country
 * and the session id. The environment and split tests change which host or product a link uses.
 * Split tests are registered through the static SplitTests class, so each test that adds one
 * removes it in a finally block. Unmapped products raise exceptions instead of yielding a link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Services;
using SplitTesting;
using SplitTesting.Tests;
using Stubs;
using Xunit;

namespace Monetization.Tests
{
    public class PaymentLinkTests
    {
        /// <summary>
        /// Shared by every test; gold offer links built from it are expected to carry
        /// currency_code=USD.
        /// </summary>
        private static readonly PackOffersFactory OffersFactory = new PackOffersFactory(new FixedCurrency());

        /// <summary>
        /// Indexes used below follow the gold order: 0 is the weekly subscription, 1 the monthly
        /// one, 2 the offer PayPal charges once at 39.95.
        /// </summary>
        private static IOffer[] GoldOffers() => OffersFactory.GetGoldPackOffers(new TestPrices()).ToArray();

        /// <summary>
        /// Builds a fresh generator on each call; when no handler is given, PayPalLinkServerHandler
        /// answers the link server requests.
        /// </summary>
        private static PayPalLinkGenerator PayPal(HttpMessageHandler handler = null) =>
            new PayPalLinkGenerator(new FixedEnvironment(), new RecordingAnalytics(),
                new HttpClient(handler ?? new PayPalLinkServerHandler()), "en-US", new TestPrices());

        // The Infinite pack's offers, as InfinitePackSellingWizardFactory builds them.
        private static readonly IOffer InfiniteYear = new Offer(14.95, Products.Toolbar, PackType.Infinite, OfferType.Year);
        private static readonly IOffer InfiniteUnlimited = new Offer(29.95, Products.PremiumPack, PackType.Infinite, OfferType.Unlimited);

        [Fact]
        public void PayPalLinkForAWeeklyGoldOfferCarriesItsTrialFromTheLinkServer()
        {
            // The session id must come back in the link's custom field.
            var session = Guid.NewGuid();

            var link = PayPal().GenerateLinkFor(new PaymentInfo(session, GoldOffers()[0]));

            Assert.StartsWith("https://www.paypal.com/cgi-bin/webscr?cmd=_xclick-subscriptions", link);
            Assert.Contains("item_number=dravoto-gold-pack-1-week-sub-promotion", link);
            // In the PayPal subscription fields, a1 and t1 are the trial amount and period (0.95
            // for one week) and a3 is the regular amount, the weekly offer's 4.95 renewal.
            Assert.Contains("a1=0.95", link);
            Assert.Contains("t1=W", link);
            Assert.Contains("a3=4.95", link);
            Assert.Contains("currency_code=USD", link);
            Assert.Contains("custom=" + session, link);
        }

        [Fact]
        public void PayPalSixMonthTrialComesFromThePricesProviderAndLifetimeOffersPayOnce()
        {
            // The trial amount 1.95 is taken from the offer, but the offer holds no regular price,
            // so the 9.95 in a3 must come from TestPrices; p1=1 with t1=M makes the trial one
            // month long.
            var sixMonths = new SubscriptionOffer(1.95, Products.DravotoVideoConverterGoldPack6Months, PackType.GoldPack,
                OfferType.Subscription6Months, Currency.Eur);

            var trialLink = PayPal().GenerateLinkFor(new PaymentInfo(Guid.NewGuid(), sixMonths));
            var lifetimeLink = PayPal().GenerateLinkFor(new PaymentInfo(Guid.NewGuid(), GoldOffers()[2]));

            Assert.Contains("a1=1.95&p1=1&t1=M&a3=9.95", trialLink);
            Assert.Contains("currency_code=EUR", trialLink);
            // The lifetime offer uses the one-time _xclick command with a plain amount in place of
            // subscription fields.
            Assert.Contains("cmd=_xclick&amount=39.95&item_number=dravotovideoconvertergoldpackunlimited", lifetimeLink);
        }

        [Fact]
        public void PayPalFallsBackToTheDefaultLinkWhenTheLinkServerFails()
        {
            // FailingHandler answers every request with 503, so the generator must return its last
            // constructor argument unchanged; the prices argument is null here.
            var generator = new PayPalLinkGenerator(new FixedEnvironment(), new RecordingAnalytics(),
                new HttpClient(new FailingHandler()), "en-US", null, "https://www.paypal.com/fallback?item=1");

            Assert.Equal("https://www.paypal.com/fallback?item=1",
                generator.GenerateLinkFor(new PaymentInfo(Guid.NewGuid(), GoldOffers()[2])));
        }

        [Fact]
        public void ExitOfferIsDiscountedOnPayPalAndSwitchesToMegaPackUnderTheSplitTest()
        {
            // The finally block removes the static split test even when an assertion fails, so
            // later tests see the default exit offer.
            var exitPrice = new TestPrices();
            try
            {
                var goldExit = OffersFactory.GetPackThroughExitOffer(exitPrice);
                // Without the split test the exit offer is the gold pack exit product, and PayPal
                // applies a 10.00 discount.
                Assert.Contains("discount_amount=10.00", PayPal().GenerateLinkFor(new PaymentInfo(Guid.NewGuid(), goldExit)));
                Assert.Equal(Products.DravotoVideoConverterGoldPackExitOffer, goldExit.Product);

                // With the group enabled, the same call switches the exit offer to the mega pack
                // and keeps the 10.00 discount.
                SplitTests.AddSplitTest<MegaPackEverywhereSplitTest>(MegaPackEverywhereSplitTest.Groups.Enabled);
                var megaExit = OffersFactory.GetPackThroughExitOffer(exitPrice);
                var link = PayPal().GenerateLinkFor(new PaymentInfo(Guid.NewGuid(), megaExit));

                Assert.Equal(PackType.MegaPack, megaExit.Pack);
                Assert.Contains("item_number=dravoto-mega-pack-lifetime-exit-offer", link);
                Assert.Contains("discount_amount=10.00", link);
            }
            finally
            {
                SplitTests.RemoveSplitTest<MegaPackEverywhereSplitTest>();
            }
        }

        [Fact]
        public void FvcFastSpringLinkUsesTheCanonicalIdAndTheOfferPrice()
        {
            var session = Guid.NewGuid();
            // The second argument is null, and the uri provider built on the fixed environment
            // supplies the store host.
            var generator = new FvcFastSpringLinkGenerator("DE", null,
                new DirectContextualCommerceUriProvider(new FixedEnvironment()));

            var link = generator.GenerateLinkFor(new PaymentInfo(session, GoldOffers()[1]));

            // An exact match: the monthly gold offer's canonical id, its 1.95 price, country DE
            // and the session id, in that order.
            Assert.Equal("https://store.videotools.example/product/fvc-gold-pack-1-month?price=1.95&country=DE&session=" + session, link);
        }

        [Fact]
        public void FvdContextualCommerceLinkFollowsTheEnvironmentAndTheCrossSaleSplitTest()
        {
            // The Staging environment selects the test store host checked below.
            var environment = new FixedEnvironment { Environment = Common.Tools.ApplicationEnvironment.Staging };
            var offers = new FvdPackOffersFactory(new FixedCurrency()).GetPremiumPackOffers(new TestPrices()).ToArray();
            var generator = new FvdFastSpringContextualCommerceLinkGenerator("US", null, environment);
            try
            {
                // With the cross-sale group enabled, the monthly premium offer must link to the
                // product id that carries the promotion suffix.
                SplitTests.AddSplitTest<AdvancedCrossSaleSplitTest>(AdvancedCrossSaleSplitTest.Groups.Enabled);

                var link = generator.GenerateLinkFor(new PaymentInfo(Guid.NewGuid(), offers[0]));

                Assert.StartsWith("https://test-store.videotools.example/product/fvd-premium-pack-subscription-1-month-with-promotion?price=4.95&country=US", link);
            }
            finally
            {
                SplitTests.RemoveSplitTest<AdvancedCrossSaleSplitTest>();
            }
            // This check runs after the split test is removed: the second offer, priced 9.95,
            // links to the six-month product id.
            Assert.Contains("/product/fvd-premium-pack-subscription-6-months?price=9.95",
                generator.GenerateLinkFor(new PaymentInfo(Guid.NewGuid(), offers[1])));
        }

        [Fact]
        public void AudioConverterGeneratorsLinkTheInfiniteOffersToTheirTwoStores()
        {
            var session = Guid.NewGuid();

            // The card generator builds an instant-checkout URL with currency=USD and carries the
            // session twice, as referrer and as session.
            var cardLink = new FacFastSpringLinkGenerator().GenerateLinkFor(new PaymentInfo(session, InfiniteYear));
            // The PayPal store generator must link the unlimited offer to the test-store host at
            // its 29.95 price.
            var payPalStoreLink = new FacFastspringWithPaypalLinkGenerator().GenerateLinkFor(new PaymentInfo(session, InfiniteUnlimited));

            Assert.Equal("https://store.videotools.example/instant/dravotoaudioconverterinfinitepack1year?price=14.95&currency=USD&referrer="
                + session + "&session=" + session, cardLink);
            Assert.StartsWith("https://test-store.videotools.example/product/dravotoaudioconverterinfinitepackunlimitedppt?price=29.95", payPalStoreLink);
        }

        /// <summary>
        /// Each wizard's discount offer product, as its factory builds it, must get a link from
        /// the generators its wizard pays through.
        /// </summary>
        public static IEnumerable<object[]> DiscountProducts() => new[]
        {
            Products.GoldPack, Products.SimpleVideoEditor, Products.ColorsOnlyUnlimited, Products.RemoveBranding,
            Products.Caption, Products.TalkBox, Products.Converter, Products.Downloader, Products.RemoveBrandingPack,
            Products.Toolbar, Products.PremiumPack
        }.Select(p => new object[] { p });

        [Theory]
        [MemberData(nameof(DiscountProducts))]
        public void EveryDiscountAndInfiniteProductHasAPayPalLink(Products product)
        {
            // PackType.UNKNOWN and a fixed lifetime type leave the product as the only input that
            // varies, so each DiscountProducts entry must get an item_number from PayPal.
            var offer = new Offer(19.95, product, PackType.UNKNOWN, OfferType.Lifetime);

            Assert.Contains("item_number=", PayPal().GenerateLinkFor(new PaymentInfo(Guid.NewGuid(), offer)));
        }

        [Fact]
        public void EveryVideoConverterOfferHasACanonicalStoreId()
        {
            var prices = new TestPrices();
            // Collects the product of every offer from the listed PackOffersFactory methods, adds
            // the exit and super-sale offers and the first seven discount products, then requires
            // a non-empty canonical id for each one.
            var offers = OffersFactory.GetGoldPackOffers(prices).Concat(OffersFactory.GetMegaPackOffers(prices))
                .Concat(OffersFactory.GetMegaPackEverywhereOffers(prices)).Concat(OffersFactory.GetMp3PackOffers(prices))
                .Concat(OffersFactory.GetSubtitlesPackOffers(prices)).Concat(OffersFactory.GetSuperSpeedPackOffers(prices))
                .Concat(OffersFactory.GetRemoveBrandingPackOffers(prices)).Concat(OffersFactory.GetWebPackOffers(prices))
                .Concat(new[] { OffersFactory.GetPackThroughExitOffer(prices), OffersFactory.GetSuperSalePackOffer(prices) })
                .Select(o => o.Product)
                .Concat(new[] { Products.GoldPack, Products.SimpleVideoEditor, Products.ColorsOnlyUnlimited, Products.RemoveBranding,
                    Products.Caption, Products.TalkBox, Products.Converter });

            Assert.All(offers, p => Assert.False(string.IsNullOrEmpty(OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(p))));
        }

        [Fact]
        public void UnknownAndUnmappedProductsAreRejected()
        {
            // Products.Unknown must make both the PayPal generator and the Fac card generator
            // throw InvalidOperationException.
            var unknown = new PaymentInfo(Guid.NewGuid(), new Offer(1, Products.Unknown, PackType.UNKNOWN, OfferType.New));
            var videoOffer = new PaymentInfo(Guid.NewGuid(), GoldOffers()[0]);

            Assert.Throws<InvalidOperationException>(() => PayPal().GenerateLinkFor(unknown));
            Assert.Throws<InvalidOperationException>(() => new FacFastSpringLinkGenerator().GenerateLinkFor(unknown));
            // A mapped gold offer is still rejected with ArgumentOutOfRangeException by the Fac
            // and Fvd generators, and FvdPremiumPack has no canonical id at all.
            Assert.Throws<ArgumentOutOfRangeException>(() => new FacFastSpringLinkGenerator().GenerateLinkFor(videoOffer));
            Assert.Throws<ArgumentOutOfRangeException>(() => new FvdFastSpringContextualCommerceLinkGenerator("US", null, new FixedEnvironment()).GenerateLinkFor(videoOffer));
            Assert.Throws<ArgumentOutOfRangeException>(() => OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(Products.FvdPremiumPack));
        }

        [Fact]
        public void PaymentSystemsOpenTheGeneratedLinkInTheBrowserTheInAppWindowOrTheCardCheckout()
        {
            // One lifetime gold payment is sent through three systems, each with a recording
            // opener that keeps what it received.
            var payment = new PaymentInfo(Guid.NewGuid(), GoldOffers()[2]);
            var urlOpener = new RecordingUrlOpener();
            var inAppOpener = new RecordingInAppOpener();
            var stripeOpener = new RecordingStripeOpener();

            new BrowserPaymentSystem(PayPal(), urlOpener).Pay(payment);
            // The in-app system gets the Infinite yearly offer, because the Fac generator throws
            // for gold offers, as the previous test shows.
            new InAppPaymentSystem(new FacFastSpringLinkGenerator(), inAppOpener).Pay(new PaymentInfo(payment.PaymentSessionId, InfiniteYear));
            new StripePaymentSystem(stripeOpener).Pay(payment);

            Assert.Contains("item_number=dravotovideoconvertergoldpackunlimited", urlOpener.Opened.Single().AbsoluteUri);
            Assert.Equal((PackType.Infinite, OfferType.Year), (inAppOpener.Pack, inAppOpener.Type));
            Assert.Contains("/instant/dravotoaudioconverterinfinitepack1year?", inAppOpener.Link);
            // Stripe receives the PaymentInfo object itself rather than a link, so the same
            // instance must arrive.
            Assert.Same(payment, stripeOpener.Payment);
        }

        /// <summary>
        /// Answers every request with 503 ServiceUnavailable and sends nothing further.
        /// </summary>
        private class FailingHandler : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
                Task.FromResult(new HttpResponseMessage(HttpStatusCode.ServiceUnavailable));
        }

        /// <summary>
        /// Keeps the arguments of the last OpenInApp call; a later call overwrites them.
        /// </summary>
        private class RecordingInAppOpener : IInAppOpener
        {
            public string Link;
            public PackType Pack;
            public OfferType Type;

            public void OpenInApp(string paymentLink, PackType packType, OfferType offerType)
            {
                Link = paymentLink;
                Pack = packType;
                Type = offerType;
            }
        }

        /// <summary>
        /// Keeps the last payment passed in.
        /// </summary>
        private class RecordingStripeOpener : IStripeInAppOpener
        {
            public IPaymentInfo Payment;

            public void OpenInApp(IPaymentInfo paymentInfo) => Payment = paymentInfo;
        }
    }
}
