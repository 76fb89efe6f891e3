/*
 * Builds the video converter's pack offers. Each pack method takes a subscription prices provider
 * and returns three offers in the order short period, long period, unlimited. The subscription
 * offers are priced with the provider's initial price and the unlimited one-off with its unlimited
 * price. Each offer also carries a crossed-out price read through the provider's
 * ICrossedOutSubscriptionPricesProvider side. Some subscription offers also receive
 * GetShortPeriodPrice or GetLongPeriodPrice as a last argument. Two single-offer methods build the
 * exit offer, chosen by the MegaPackEverywhere split test, and the super sale offer. All offers
 * share the currency read once in the constructor.
 */
using System.Collections.Generic;
using Monetization.Payments.PriceProvidersInterfaces;
using SplitTesting.Tests;

namespace Monetization.Payments
{
    public class PackOffersFactory : IPackOffersFactory
    {
        private readonly Currency _currency;

        public PackOffersFactory(IOfferCurrencyProvider offerCurrencyProvider)
        {
            // Read once; every offer from this instance uses this currency, whatever the offer
            // currency provider would return later.
            _currency = offerCurrencyProvider.GetCurrency();
        }

        /// <summary>
        /// Prices are read from the provider on each call and a new array is returned each time, so
        /// offers from different calls are independent.
        /// </summary>
        public IEnumerable<IOffer> GetWebPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            // The cast is not checked: a provider that doesn't also implement
            // ICrossedOutSubscriptionPricesProvider throws InvalidCastException here, before any
            // offer is built. Every pack method repeats this cast, so all of them share this
            // precondition.
            var priceProvider = (ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;

            // Subscription offers take the initial first-period price as their price and the
            // crossed-out price of the same period. The web pack passes no GetShortPeriodPrice or
            // GetLongPeriodPrice argument, unlike the gold pack below.
            var webPack1WeekOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.DravotoVideoConverterWebPack1Week, PackType.WebPack, OfferType.Subscription1Week, _currency, null, priceProvider.GetCrossedOutShortPeriodPrice());
            var webPack1MonthOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.DravotoVideoConverterWebPack1Month, PackType.WebPack, OfferType.Subscription1Month, _currency, null, priceProvider.GetCrossedOutLongPeriodPrice());
            // The unlimited offer is a plain Offer with OfferType.New and the unlimited
            // crossed-out price; every pack method builds its third offer this way.
            var webPackUnlimitedOffer = new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.DravotoVideoConverterWebPackUnlimited, PackType.WebPack, OfferType.New, _currency, null, priceProvider.GetCrossedOutUnlimitedPeriodPrice());

            return new IOffer[] { webPack1WeekOffer, webPack1MonthOffer, webPackUnlimitedOffer };
        }

        public IEnumerable<IOffer> GetGoldPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var priceProvider = (ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;

            // Gold pack subscriptions add a final argument. For example, the 1-week offer carries
            // both GetInitialShortPeriodPrice and GetShortPeriodPrice, and the 1-month offer
            // carries both long-period prices.
            var goldPack1WeekOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.DravotoVideoConverterGoldPack1Week, PackType.GoldPack, OfferType.Subscription1Week, _currency, null, priceProvider.GetCrossedOutShortPeriodPrice(), subscriptionPricesProvider.GetShortPeriodPrice());
            var goldPack1MonthOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.DravotoVideoConverterGoldPack1Month, PackType.GoldPack, OfferType.Subscription1Month, _currency, null, priceProvider.GetCrossedOutLongPeriodPrice(), subscriptionPricesProvider.GetLongPeriodPrice());
            var goldPackUnlimitedOffer = new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.DravotoVideoConverterGoldPackUnlimited, PackType.GoldPack, OfferType.New, _currency, null, priceProvider.GetCrossedOutUnlimitedPeriodPrice());

            return new IOffer[] { goldPack1WeekOffer, goldPack1MonthOffer, goldPackUnlimitedOffer };
        }

        public IEnumerable<IOffer> GetMegaPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            // The mega pack uses the short and long prices for one-month and six-month periods
            // rather than one week and one month, so the same provider methods stand for different
            // periods depending on the pack.
            var priceProvider = (ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;

            var megaPack1MonthOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.DravotoVideoConverterMegaPackSubscription1Month, PackType.MegaPack, OfferType.Subscription1Month, _currency, null, priceProvider.GetCrossedOutShortPeriodPrice());
            var megaPack6MonthsOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.DravotoVideoConverterMegaPackSubscription6Months, PackType.MegaPack, OfferType.Subscription6Months, _currency, null, priceProvider.GetCrossedOutLongPeriodPrice());
            var megaPackUnlimitedOffer = new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.DravotoVideoConverterMegaPackUnlimited, PackType.MegaPack, OfferType.New, _currency, null, priceProvider.GetCrossedOutUnlimitedPeriodPrice());

            return new IOffer[] { megaPack1MonthOffer, megaPack6MonthsOffer, megaPackUnlimitedOffer };
        }

        /// <summary>
        /// These are the WebOn products of the available-everywhere mega pack; the WebOff product
        /// appears only as the exit offer below.
        /// </summary>
        public IEnumerable<IOffer> GetMegaPackEverywhereOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var priceProvider = (ICrossedOutSubscriptionPricesProvider)subscriptionPricesProvider;

            // Only the 1-week offer of this set carries GetShortPeriodPrice as a last argument;
            // the 1-month offer has no such argument.
            var megaPackOfferAvailableEverywhere1WeekOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.DravotoVideoConverterMegaPackAvailableEverywhere1WeekWebOn, PackType.MegaPack, OfferType.Subscription1Week, _currency, null, priceProvider.GetCrossedOutShortPeriodPrice(), subscriptionPricesProvider.GetShortPeriodPrice());
            var megaPackOfferAvailableEverywhere1MonthOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.DravotoVideoConverterMegaPackAvailableEverywhere1MonthWebOn, PackType.MegaPack, OfferType.Subscription1Month, _currency, null, priceProvider.GetCrossedOutLongPeriodPrice());
            var megaPackUnlimitedAvailableEverywhereOffer = new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.DravotoVideoConverterMegaPackAvailableEverywhereOnWebOn, PackType.MegaPack, OfferType.New, _currency, null, priceProvider.GetCrossedOutUnlimitedPeriodPrice());

            return new IOffer[] { megaPackOfferAvailableEverywhere1WeekOffer, megaPackOfferAvailableEverywhere1MonthOffer, megaPackUnlimitedAvailableEverywhereOffer };
        }

        public IEnumerable<IOffer> GetMp3PackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var priceProvider = (ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;

            // The MP3 pack follows the web pack pattern: week and month subscriptions with no last
            // period-price argument.
            var mp3Pack1WeekOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.DravotoVideoConverterMp3Pack1Week, PackType.MP3Pack, OfferType.Subscription1Week, _currency, null, priceProvider.GetCrossedOutShortPeriodPrice());
            var mp3Pack1MonthOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.DravotoVideoConverterMp3Pack1Month, PackType.MP3Pack, OfferType.Subscription1Month, _currency, null, priceProvider.GetCrossedOutLongPeriodPrice());
            var mp3PackUnlimitedOffer = new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.DravotoVideoConverterMp3PackUnlimited, PackType.MP3Pack, OfferType.New, _currency, null, priceProvider.GetCrossedOutUnlimitedPeriodPrice());

            return new IOffer[] { mp3Pack1WeekOffer, mp3Pack1MonthOffer, mp3PackUnlimitedOffer };
        }

        public IEnumerable<IOffer> GetSubtitlesPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var priceProvider = (ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;

            // Same pattern as the MP3 pack, for the subtitles pack.
            var subtitlesPack1WeekOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.DravotoVideoConverterSubtitlePack1Week, PackType.SubtitlesPack, OfferType.Subscription1Week, _currency, null, priceProvider.GetCrossedOutShortPeriodPrice());
            var subtitlesPack1MonthOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.DravotoVideoConverterSubtitlePack1Month, PackType.SubtitlesPack, OfferType.Subscription1Month, _currency, null, priceProvider.GetCrossedOutLongPeriodPrice());
            var subtitlesPackUnlimitedOffer = new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.DravotoVideoConverterSubtitlesPackUnlimited, PackType.SubtitlesPack, OfferType.New, _currency, null, priceProvider.GetCrossedOutUnlimitedPeriodPrice());

            return new IOffer[] { subtitlesPack1WeekOffer, subtitlesPack1MonthOffer, subtitlesPackUnlimitedOffer };
        }

        public IEnumerable<IOffer> GetSuperSpeedPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var priceProvider = (ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;

            // Like the gold pack, both subscription offers of the super speed pack carry the extra
            // period price.
            var superSpeedPack1WeekOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.DravotoVideoConverterSuperSpeedPack1Week, PackType.SuperSpeedPack, OfferType.Subscription1Week, _currency, null, priceProvider.GetCrossedOutShortPeriodPrice(), subscriptionPricesProvider.GetShortPeriodPrice());
            var superSpeedPack1MonthOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.DravotoVideoConverterSuperSpeedPack1Month, PackType.SuperSpeedPack, OfferType.Subscription1Month, _currency, null, priceProvider.GetCrossedOutLongPeriodPrice(), subscriptionPricesProvider.GetLongPeriodPrice());
            var superSpeedPackUnlimitedOffer = new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.DravotoVideoConverterSuperSpeedPackUnlimited, PackType.SuperSpeedPack, OfferType.New, _currency, null, priceProvider.GetCrossedOutUnlimitedPeriodPrice());

            return new IOffer[] { superSpeedPack1WeekOffer, superSpeedPack1MonthOffer, superSpeedPackUnlimitedOffer };
        }

        /// <summary>
        /// The weekly product here is the one PayPalLinkGenerator maps to a promotion id and to a
        /// constant one-week subscription model.
        /// </summary>
        public IEnumerable<IOffer> GetRemoveBrandingPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var priceProvider = (ICrossedOutSubscriptionPricesProvider) subscriptionPricesProvider;

            // As in the available-everywhere mega pack set, only the 1-week offer carries the
            // extra period price.
            var removeBranding1WeekOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialShortPeriodPrice(), Products.DravotoVideoConverterRemoveBrandingSubscription1Week, PackType.RemoveBranding, OfferType.Subscription1Week, _currency, null, priceProvider.GetCrossedOutShortPeriodPrice(), subscriptionPricesProvider.GetShortPeriodPrice());
            var removeBranding1MonthOffer = new SubscriptionOffer(subscriptionPricesProvider.GetInitialLongPeriodPrice(), Products.DravotoVideoConverterRemoveBranding1Month, PackType.RemoveBranding, OfferType.Subscription1Month, _currency, null, priceProvider.GetCrossedOutLongPeriodPrice()); 
            var removeBrandingUnlimitedOffer = new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.DravotoVideoConverterRemoveBrandingUnlimited, PackType.RemoveBranding, OfferType.New, _currency, null, priceProvider.GetCrossedOutUnlimitedPeriodPrice());

            return new IOffer[] { removeBranding1WeekOffer, removeBranding1MonthOffer, removeBrandingUnlimitedOffer };
        }

        /// <summary>
        /// Both exit offers are unlimited one-offs priced by the given provider's unlimited price,
        /// with no crossed-out price.
        /// </summary>
        public IOffer GetPackThroughExitOffer(IUnlimitedPriceProvider exitOfferPriceProvider)
        {
            // WasAdded is checked first, so the group is only read for a test that was added. When
            // the test wasn't added, or the group isn't Enabled, the gold pack exit offer below is
            // returned.
            if (SplitTesting.SplitTests.WasAdded<MegaPackEverywhereSplitTest>() && SplitTesting.SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>() == MegaPackEverywhereSplitTest.Groups.Enabled)
            {
                // PayPalLinkGenerator gives this product a discount of 10 under the same split
                // test condition.
                return new Offer(exitOfferPriceProvider.GetUnlimitedPrice(), Products.DravotoVideoConverterMegaPackAvailableEverywhereOnWebOff, PackType.MegaPack, OfferType.New, _currency);
            }

            // Pack type is UNKNOWN for the Gold Pack exit offer; the in-app text factory gives it
            // the king level texts.
            return new Offer(exitOfferPriceProvider.GetUnlimitedPrice(), Products.DravotoVideoConverterGoldPackExitOffer, PackType.UNKNOWN, OfferType.New, _currency);
        }

        public IOffer GetSuperSalePackOffer(IUnlimitedPriceProvider superSalePriceProvider)
        {
            // The super sale is a single unlimited one-off under the bundle pack type with no
            // crossed-out price. PayPalLinkGenerator maps its product to its own store id.
            return new Offer(superSalePriceProvider.GetUnlimitedPrice(), Products.GoldPackSaleSuper, PackType.BundlePack, OfferType.New, _currency);
        }
    }
}
