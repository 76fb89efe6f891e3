/*
 * Produces PayPal payment links through a server-supplied payment. For each request it maps the
 * product to a server product id, picks a recurring subscription model for the promotional week,
 * month and six-month products, and works out a discount for the exit offer products. It hands
 * these to ServerSuppliedPayPalPayment together with the environment provider, analytics, HTTP
 * client, culture and a fallback URI provider, sets the session guid and returns the payment's
 * link. The fallback link, culture and optional prices provider are fixed at construction; split
 * test state is read on every call.
 */
using System;
using System.Net.Http;
using Analytics;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Payments.PriceProvidersInterfaces;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Payments
{
    public class PayPalLinkGenerator : ILinkGenerator
    {
        private readonly IEnvironmentProvider _environmentProvider;
        private readonly IAnalytics _analytics;
        private readonly HttpClient _httpClient;
        private readonly string _applicationCulture;
        /// <summary>
        /// Optional, but GetSixMonthsSubscriptionForRegularPack reads it with no null check, so it
        /// must be supplied whenever a six-month promotional product may be linked.
        /// </summary>
        private readonly ISubscriptionPricesProvider _pricesProvider;

        /// <summary>
        /// Fallback PayPal link for a Mega Pack Unlimited purchase in USD; used by the default URI
        /// provider when the link server can't be reached or answers with no link.
        /// </summary>
        private readonly string _paypalDefaultUriString = "https://www.paypal.com/cgi-bin/webscr?cmd=_xclick&business=billing%40vendor.example&item_name=Dravoto+Video+Converter+Mega+Pack+Unlimited&amount=99&lc=US&no_shipping=1&currency_code=USD";

        /// <summary>
        /// A null, empty or whitespace defaultPaypalLink keeps the built-in fallback; any other
        /// value replaces it as given. pricesProvider defaults to null; see the field above.
        /// </summary>
        public PayPalLinkGenerator(IEnvironmentProvider environmentProvider, IAnalytics analytics, HttpClient httpClient, string applicationCulture, ISubscriptionPricesProvider pricesProvider = null, string defaultPaypalLink = null)
        {
            if (!string.IsNullOrWhiteSpace(defaultPaypalLink))
            {
                _paypalDefaultUriString = defaultPaypalLink;
            }
            _environmentProvider = environmentProvider;
            _analytics = analytics;
            _httpClient = httpClient;
            _applicationCulture = applicationCulture;
            _pricesProvider = pricesProvider;
        }

        /// <summary>
        /// Each call builds a new default URI provider and a new payment object, so no per-link
        /// state is kept between calls.
        /// </summary>
        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            // The fallback string is parsed here, not in the constructor, so a replacement link
            // that isn't an absolute URI throws UriFormatException on the first link request.
            var paypalDefaultUriProvider = new DefaultUriProvider(new Uri(_paypalDefaultUriString));
            // Null for every product outside GetAdvancedSubscription's lists, such as the
            // unlimited one-offs and the "-sb" subscription products.
            var paypalAdvancedSubscription = GetAdvancedSubscription(paymentInfo);
            // GetProductId runs as the first argument, before the payment is constructed, so an
            // unmapped product throws before any payment exists. The discount is either 10 or 0,
            // depending on the product and the split test.
            var serverSuppliedPayment = new ServerSuppliedPayPalPayment(GetProductId(paymentInfo.Offer.Product), paymentInfo.Offer.Price, _applicationCulture, null, _environmentProvider, _analytics, _httpClient, paymentInfo.Offer.Currency.ToCurrencyCode(), paypalDefaultUriProvider, paypalAdvancedSubscription, GetDiscountAmountForProduct(paymentInfo.Offer.Product));

            serverSuppliedPayment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);

            return serverSuppliedPayment.GenerateLink();
        }

        /// <summary>
        /// The values are constants, not taken from the offer or the prices provider: a first week
        /// at 0.95, then 4.95 per period. "W" is PayPal's week unit code.
        /// </summary>
        private PayPalAdvancedSubscriptionModel GetOneWeekSubscriptionForRegularPack()
        {
            return new PayPalAdvancedSubscriptionModel
            {
                FirstPaymentPrice = 0.95,
                FirstPeriodLength = 1,
                FirstPeriodTimeUnit = "W",
                AfterPaymentPrice = 4.95
            };
        }

        /// <summary>
        /// Constants as above: the first month at 1.95, then 9.95 per period. "M" is PayPal's month
        /// unit code.
        /// </summary>
        private PayPalAdvancedSubscriptionModel GetOneMonthSubscriptionForRegularPack()
        {
            return new PayPalAdvancedSubscriptionModel
            {
                FirstPaymentPrice = 1.95,
                FirstPeriodLength = 1,
                FirstPeriodTimeUnit = "M",
                AfterPaymentPrice = 9.95
            };
        }

        /// <summary>
        /// Unlike the two models above, every value is read from _pricesProvider when the link is
        /// made. The first period uses the initial long price and the provider's length and unit,
        /// and the long period price applies after it.
        /// </summary>
        private PayPalAdvancedSubscriptionModel GetSixMonthsSubscriptionForRegularPack()
        {
            return new PayPalAdvancedSubscriptionModel
            {
                FirstPaymentPrice = _pricesProvider.GetInitialLongPeriodPrice(),
                FirstPeriodLength = _pricesProvider.GetLongPeriodLength(),
                FirstPeriodTimeUnit = _pricesProvider.GetLongPeriodUnit(),
                AfterPaymentPrice = _pricesProvider.GetLongPeriodPrice()
            };
        }

        /// <summary>
        /// Chooses the model from the offer's product only; the offer's own price plays no part
        /// here. The available-everywhere mega pack products appear in the week and month lists but
        /// not in the six-month one.
        /// </summary>
        private PayPalAdvancedSubscriptionModel GetAdvancedSubscription(IPaymentInfo paymentInfo)
        {
            switch (paymentInfo.Offer.Product)
            {
                case Products.DravotoVideoConverterRemoveBrandingSubscription1Week:
                case Products.DravotoVideoConverterSubtitlePack1Week:
                case Products.DravotoVideoConverterWebPack1Week:
                case Products.DravotoVideoConverterSuperSpeedPack1Week:
                case Products.DravotoVideoConverterMp3Pack1Week:
                case Products.DravotoVideoConverterGoldPack1Week:
                case Products.DravotoVideoConverterMegaPackAvailableEverywhere1WeekWebOn:
                    // Every weekly product gets the same constant model, whatever pack it belongs
                    // to.
                    return GetOneWeekSubscriptionForRegularPack();
                // Each monthly pack has a plain product and a WithPromotion product. Both get the
                // same month model and differ only in the id GetProductId returns.
                case Products.DravotoVideoConverterRemoveBranding1Month:
                case Products.DravotoVideoConverterRemoveBrandingSubscription1MonthWithPromotion:
                case Products.DravotoVideoConverterSubtitlePack1Month:
                case Products.DravotoVideoConverterSubtitlePack1MonthWithPromotion:
                case Products.DravotoVideoConverterWebPack1Month:
                case Products.DravotoVideoConverterWebPack1MonthWithPromotion:
                case Products.DravotoVideoConverterSuperSpeedPack1Month:
                case Products.DravotoVideoConverterSuperSpeedPack1MonthWithPromotion:
                case Products.DravotoVideoConverterMp3Pack1Month:
                case Products.DravotoVideoConverterMp3Pack1MonthWithPromotion:
                case Products.DravotoVideoConverterGoldPack1Month:
                case Products.DravotoVideoConverterGoldPack1MonthWithPromotion:
                case Products.DravotoVideoConverterMegaPackAvailableEverywhere1MonthWebOn:
                    return GetOneMonthSubscriptionForRegularPack();
                // Only these six-month products need _pricesProvider.
                case Products.DravotoVideoConverterRemoveBranding6Months:
                case Products.DravotoVideoConverterSubtitlePack6Months:
                case Products.DravotoVideoConverterWebPack6Months:
                case Products.DravotoVideoConverterSuperSpeedPack6Months:
                case Products.DravotoVideoConverterMp3Pack6Months:
                case Products.DravotoVideoConverterGoldPack6Months:
                    return GetSixMonthsSubscriptionForRegularPack();
            }

            // Products matched by no case, including Unknown, fall through to null here rather
            // than throwing.
            return null;
        }

        /// <summary>
        /// Returns 10 or 0. For example, with MegaPackEverywhereSplitTest added and in the Enabled
        /// group, DravotoVideoConverterMegaPackAvailableEverywhereOnWebOff gets 10; with the test
        /// not added, it gets 0. DravotoVideoConverterGoldPackExitOffer gets 10 in both branches,
        /// and every other product gets 0.
        /// </summary>
        private static double GetDiscountAmountForProduct(Products product)
        {
            // This is the same condition PackOffersFactory.GetPackThroughExitOffer uses to return
            // the Mega Pack WebOff exit offer. WasAdded is checked first, so the group is only
            // read for a test that was added.
            if (SplitTests.WasAdded<MegaPackEverywhereSplitTest>() && SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>() == MegaPackEverywhereSplitTest.Groups.Enabled)
            {
                return (product == Products.DravotoVideoConverterGoldPackExitOffer || product == Products.DravotoVideoConverterMegaPackAvailableEverywhereOnWebOff) ? 10 : 0;
            }

            return product == Products.DravotoVideoConverterGoldPackExitOffer ? 10 : 0;
        }

        /// <summary>
        /// Maps each product to the id the link server knows it by. Several products share an id.
        /// Unknown, or any product not listed, throws, so GenerateLinkFor builds no link for them.
        /// </summary>
        private static string GetProductId(Products product)
        {
            switch (product)
            {
                // These audio converter ids match those the one-step FastSpring generator sends
                // for the same products.
                case Products.DravotoAudioConverterInfinitePackUnlimited:
                    return "dravotoaudioconverterinfinitepackunlimited";
                case Products.DravotoAudioConverterInfinitePack1Year:
                    return "dravotoaudioconverterinfinitepack1year";

                case Products.DravotoVideoConverterMegaPackUnlimited:
                    return "dravotovideoconvertermegapackunlimited";
                case Products.DravotoVideoConverterMegaPack1Year:
                    return "dravotovideoconvertermegapack1year";

                case Products.DravotoVideoConverterWebPack1Year:
                    return "dravotovideoconverterwebpack1year";
                case Products.DravotoVideoConverterWebPackUnlimited:
                    return "dravotovideoconverterwebpackunlimited";
                case Products.WebPackSale85:
                    return "webpacksale";

                case Products.DravotoVideoConverterGoldPackUnlimited:
                    return "dravotovideoconvertergoldpackunlimited";
                case Products.DravotoVideoConverterGoldPack1Year:
                    return "dravotovideoconvertergoldpack1year";
                case Products.GoldPackSale85:
                    return "goldpacksale85";

                case Products.GoldPackSale:
                    return "kinglevel";
                case Products.DravotoVideoConverterGoldPackExitOffer:
                    return "dravoto-gold-pack-exit-offer";

                // Two different products share this id, so the server can't tell them apart from
                // the id alone.
                case Products.DravotoVideoConverterRemoveBrandingUnlimited:
                case Products.DravotoVideoConverterGoldPackUnlimitedNewPrice:
                    return "dravotogoldpackunlimiteda";
                case Products.DravotoVideoConverterGoldPack1YearNewPrice:
                    return "dravotogoldpack1yeara";

                case Products.DravotoVideoConverterRemoveBrandingPackSale:
                    return "removebrandingsale85";
                case Products.DravotoVideoConverterSubtitlesPackUnlimited:
                    return "dravotovideoconvertersubtitlepackunlimited";
                case Products.DravotoVideoConverterSubtitlesPack1Year:
                    return "dravotovideoconvertersubtitle1year";
                case Products.SubtitlesPackSale85:
                    return "subtitlespacksale85";

                case Products.DravotoVideoConverterSuperSpeedPackUnlimited:
                    return "superspeedpackunlimited";
                case Products.DravotoVideoConverterSuperSpeedPack1Year:
                    return "superspeedpack1year";
                case Products.SuperSpeedPackSale45:
                    return "superspeedpacksale45";

                case Products.DravotoVideoConverterMp3PackUnlimited:
                    return "videotomp3forever";
                case Products.DravotoVideoConverterMp3Pack1Year:
                    return "videotomp31year";
                case Products.Mp3PackSale85:
                    return "conversiontomp3sale85";

                case Products.FvdPremiumPack:
                    return "fvdpremiumpack";
                case Products.DravotoVideoDownloaderPremiumPackUnlimited:
                    return "dravotovideodownloaderpremiumpackunlimited";
                case Products.DravotoVideoDownloaderPremiumPack1Year:
                    return "dravotovideodownloaderpremiumpack1year";
                // These three sale products share one id, as in the contextual-commerce generator.
                case Products.PremiumPackSale85:
                case Products.PremiumPackSale1YearPlan:
                case Products.PremiumPackSale1Month:
                    return "premiumpacksale";
                case Products.PremiumConversionUnlimited:
                    return "premiumconversionunlimited";
                case Products.PremiumConversion1Year:
                    return "premiumconversion1year";
                case Products.FvdPremiumPackUnlimited:
                    return "fvdpremiumpackunlimited";
                case Products.FvdPremiumPack1Year:
                    return "fvdpremiumpack1year";

                // These ids differ from those FvdFastSpringContextualCommerceLinkGenerator gives
                // the same two products.
                case Products.DravotoFvdRemoveBranding1Month:
                    return "dravotoremovebrandingsubscriptionfor1month";
                case Products.DravotoFvdPremiumPack1Month:
                    return "dravotopremiumpacksubscriptionfor1month";

                // No split test is consulted here. The plain ids are returned even for users in
                // the Enabled group, whom the contextual-commerce generator sends to
                // "-with-promotion" ids.
                case Products.FvdPremiumPackSubscription1Month:
                    return "fvd-premium-pack-subscription-1-month";
                case Products.FvdPremiumPackSubscription6Months:
                    return "fvd-premium-pack-subscription-6-months";

                // Each subscription shares one "-sb" id with its trial and "and a week" variants.
                // None of the "-sb" products is in GetAdvancedSubscription's lists, so they are
                // linked with a null subscription model.
                case Products.DravotoVideoConverterGoldPackSubscription1Month:
                case Products.DravotoVideoConverterGoldPackSubscription1MonthAndAWeek:
                    return "dravoto-gold-pack-1-month-sb";
                case Products.DravotoVideoConverterGoldPackSubscription6Months:
                case Products.DravotoVideoConverterGoldPackSubscription6MonthsWithTrial:
                    return "dravoto-gold-pack-6-month-sb";

                case Products.DravotoVideoConverterSuperSpeedPackSubscription1Month:
                case Products.DravotoVideoConverterSuperSpeedPackSubscription1MonthWithTrial:
                    return "dravoto-super-speed-pack-1-month-sb";
                case Products.DravotoVideoConverterSuperSpeedPackSubscription6Months:
                case Products.DravotoVideoConverterSuperSpeedPackSubscription6MonthsWithTrial:
                    return "dravoto-super-speed-pack-6-month-sb";

                case Products.DravotoVideoConverterWebPackSubscription1Month:
                case Products.DravotoVideoConverterWebPackSubscription1MonthWithTrial:
                    return "dravoto-web-pack-1-month-sb";
                case Products.DravotoVideoConverterWebPackSubscription6Months:
                case Products.DravotoVideoConverterWebPackSubscription6MonthsWithTrial:
                    return "dravoto-web-pack-6-month-sb";

                case Products.DravotoVideoConverterMegaPackSubscription1Month:
                case Products.DravotoVideoConverterMegaPackSubscription1MonthWithTrial:
                    return "dravoto-mega-pack-1-month-sb";
                case Products.DravotoVideoConverterMegaPackSubscription6Months:
                case Products.DravotoVideoConverterMegaPackSubscription6MonthsWithTrial:
                    return "dravoto-mega-pack-6-months-sb";

                case Products.DravotoVideoConverterMp3PackSubscription1Month:
                case Products.DravotoVideoConverterMp3PackSubscription1MonthWithTrial:
                    return "dravoto-mp3-1-month-sb";
                case Products.DravotoVideoConverterMp3PackSubscription6Months:
                case Products.DravotoVideoConverterMp3PackSubscription6MonthsWithTrial:
                    return "dravoto-mp3-6-month-sb";

                case Products.DravotoVideoConverterRemoveBrandingSubscription1Month:
                case Products.DravotoVideoConverterRemoveBrandingSubscription1MonthWithTrial:
                case Products.DravotoVideoConverterRemoveBrandingSubscription1MonthAndAWeek:
                    return "dravoto-remove-branding-1-month-sb";
                case Products.DravotoVideoConverterRemoveBrandingSubscription6Months:
                case Products.DravotoVideoConverterRemoveBrandingSubscription6MonthsWithTrial:
                case Products.DravotoVideoConverterRemoveBrandingSubscription6MonthsAndAWeek:
                    return "dravoto-remove-branding-6-month-sb";

                // These promotional products are the ones GetAdvancedSubscription gives a model
                // to. The WithPromotion month product gets the "-sub-promotion" id and the plain
                // month product gets the "-secondposition" one.
                case Products.DravotoVideoConverterRemoveBrandingSubscription1Week:
                    return "dravoto-remove-branding-1-week-sub-promotion";
                case Products.DravotoVideoConverterRemoveBrandingSubscription1MonthWithPromotion:
                    return "dravoto-remove-branding-1-month-sub-promotion";
                case Products.DravotoVideoConverterRemoveBranding1Month:
                    return "dravoto-remove-branding-1-month-secondposition-sub-promotion";
                case Products.DravotoVideoConverterRemoveBranding6Months:
                    return "dravoto-remove-branding-6-month-sub-promotion";

                case Products.DravotoVideoConverterSubtitlePackSubscription1Month:
                case Products.DravotoVideoConverterSubtitlePackSubscription1MonthWithTrial:
                    return "dravoto-subtitles-pack-1-month-sb";
                case Products.DravotoVideoConverterSubtitlePackSubscription6Months:
                case Products.DravotoVideoConverterSubtitlePackSubscription6MonthsWithTrial:
                    return "dravoto-subtitles-pack-6-month-sb";

                // This is the id of the super sale offer built by
                // PackOffersFactory.GetSuperSalePackOffer.
                case Products.GoldPackSaleSuper:
                    return "dravotosupersale";

                // The same pattern repeats for the subtitles, web, MP3, super speed and gold
                // packs: week, WithPromotion month, plain month, then six months.
                case Products.DravotoVideoConverterSubtitlePack1Week:
                    return "dravoto-subtitles-pack-1-week-sub-promotion";
                case Products.DravotoVideoConverterSubtitlePack1MonthWithPromotion:
                    return "dravoto-subtitles-pack-1-month-sub-promotion";
                case Products.DravotoVideoConverterSubtitlePack1Month:
                    return "dravoto-subtitles-pack-1-month-secondposition-sub-promotion";
                case Products.DravotoVideoConverterSubtitlePack6Months:
                    return "dravoto-subtitles-pack-6-months-sub-promotion";
                case Products.DravotoVideoConverterWebPack1Week:
                    return "dravoto-web-pack-1-week-sub-promotion";
                case Products.DravotoVideoConverterWebPack1MonthWithPromotion:
                    return "dravoto-web-pack-1-month-sub-promotion";
                case Products.DravotoVideoConverterWebPack1Month:
                    return "dravoto-web-pack-1-month-secondposition-sub-promotion";
                case Products.DravotoVideoConverterWebPack6Months:
                    return "dravoto-web-pack-6-months-sub-promotion";
                case Products.DravotoVideoConverterMp3Pack1Week:
                    return "dravoto-mp3-1-week-sub-promotion";
                case Products.DravotoVideoConverterMp3Pack1MonthWithPromotion:
                    return "dravoto-mp3-1-month-sub-promotion";
                case Products.DravotoVideoConverterMp3Pack1Month:
                    return "dravoto-mp3-1-month-secondposition-sub-promotion";
                case Products.DravotoVideoConverterMp3Pack6Months:
                    return "dravoto-mp3-6-months-sub-promotion";
                case Products.DravotoVideoConverterSuperSpeedPack1Week:
                    return "dravoto-super-speed-pack-1-week-sub-promotion";
                case Products.DravotoVideoConverterSuperSpeedPack1MonthWithPromotion:
                    return "dravoto-super-speed-pack-1-month-sub-promotion";
                case Products.DravotoVideoConverterSuperSpeedPack1Month:
                    return "dravoto-super-speed-pack-1-month-secondposition-sub-promotion";
                case Products.DravotoVideoConverterSuperSpeedPack6Months:
                    return "dravoto-super-speed-pack-6-months-sub-promotion";
                case Products.DravotoVideoConverterGoldPack1Week:
                    return "dravoto-gold-pack-1-week-sub-promotion";
                case Products.DravotoVideoConverterGoldPack1MonthWithPromotion:
                    return "dravoto-gold-pack-1-month-sub-promotion";
                case Products.DravotoVideoConverterGoldPack1Month:
                    return "dravoto-gold-pack-1-month-secondposition-sub-promotion";
                case Products.DravotoVideoConverterGoldPack6Months:
                    return "dravoto-gold-pack-6-months-sub-promotion";

                // The week and month WebOn products get subscription models. The lifetime, plain
                // available-everywhere and WebOff products get none, and the WebOff exit offer
                // product also gets the discount of 10 when the split test is added and Enabled.
                case Products.DravotoVideoConverterMegaPackAvailableEverywhere1WeekWebOn:
                    return "dravoto-mega-pack-1-week-sub-promotion";
                case Products.DravotoVideoConverterMegaPackAvailableEverywhere1MonthWebOn:
                    return "dravoto-mega-pack-1-month-secondposition-sub-promotion";
                case Products.DravotoVideoConverterMegaPackAvailableEverywhereOnWebOn:
                    return "dravoto-mega-pack-lifetime";
                case Products.DravotoVideoConverterMegaPackAvailableEverywhere:
                    return "dravoto-mega-pack-lifetime-sale";
                case Products.DravotoVideoConverterMegaPackAvailableEverywhereOnWebOff:
                    return "dravoto-mega-pack-lifetime-exit-offer";

                // Unknown throws InvalidOperationException; any other unlisted product throws
                // ArgumentOutOfRangeException.
                case Products.Unknown:
                    throw new InvalidOperationException("Unknown product");
                default:
                    throw new ArgumentOutOfRangeException("Product not found");
            }
        }
    }
}
