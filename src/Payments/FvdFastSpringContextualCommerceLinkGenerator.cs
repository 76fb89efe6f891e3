/*
 * Produces direct contextual-commerce payment links for the video downloader and premium products.
 * Each call builds a fresh URI provider from the stored environment provider, then creates a
 * payment from the offer's price, a mapped product id and the stored country and analytics sender.
 * It sets the session guid on that payment and returns its link. In the local product mapping, the
 * one-month and six-month subscription products switch to a promotion id when the user is in the
 * Enabled group of a split test.
 */
using System;
using SplitTesting;
using SplitTesting.Tests;
using Common.Tools;

namespace Monetization.Payments
{
    public class FvdFastSpringContextualCommerceLinkGenerator : ILinkGenerator
    {
        private readonly string _country;
        private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;
        private readonly IEnvironmentProvider _environmentProvider;

        public FvdFastSpringContextualCommerceLinkGenerator(string country, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, IEnvironmentProvider environmentProvider)
        {
            _country = country;
            _webPaymentAnalyticsSender = webPaymentAnalyticsSender;
            _environmentProvider = environmentProvider;
        }

        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            // Unlike the Fvc generator, the URI provider is not injected; it is rebuilt from
            // _environmentProvider on every call.
            var contextualCommerceUriProvider = new DefaultPaymentUriProviders.DirectContextualCommerceUriProvider(_environmentProvider);
            var contextualCommercePayment = new DirectContextualCommercePayment(_webPaymentAnalyticsSender, paymentInfo.Offer.Price, contextualCommerceUriProvider, GetProductId(paymentInfo.Offer.Product), _country);

            contextualCommercePayment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);

            return contextualCommercePayment.GenerateLink();
        }

        private static string GetProductId(Products product)
        {
            switch (product)
            {
                // These three sale products share one store id, so the link alone can't tell them
                // apart.
                case Products.PremiumPackSale85:
                case Products.PremiumPackSale1YearPlan:
                case Products.PremiumPackSale1Month:
                    return "premiumpacksale";
                case Products.DravotoVideoDownloaderPremiumPackUnlimited:
                    return "dravotovideodownloaderpremiumpackunlimited";
                case Products.DravotoVideoDownloaderPremiumPack1Year:
                    return "dravotovideodownloaderpremiumpack1year";
                case Products.PremiumConversionUnlimited:
                    return "premiumconversionunlimited";
                case Products.PremiumConversion1Year:
                    return "premiumconversion1year";
                case Products.FvdPremiumPackUnlimited:
                    return "fvdpremiumpackunlimited";
                case Products.FvdPremiumPack1Year:
                    return "fvdpremiumpack1year";
                case Products.FvdPremiumPack:
                    return "fvdpremiumpack";
                // This id differs from the one PayPalLinkGenerator returns for the same product,
                // so the two generators don't send the same id for it.
                case Products.DravotoFvdRemoveBranding1Month:
                    return "dravotovideodownloaderremovebranding1month";
                case Products.DravotoFvdPremiumPack1Month:
                    return "dravotovideodownloaderpremiumpack1month";
                // The split test group is read each time an id is requested. Enabled gives the
                // "-with-promotion" id and any other group gives the plain one, which is also the
                // id PayPalLinkGenerator uses for every user.
                case Products.FvdPremiumPackSubscription1Month:
                    return SplitTests.GetSplitTestGroupFor<AdvancedCrossSaleSplitTest>() == AdvancedCrossSaleSplitTest.Groups.Enabled
                               ? "fvd-premium-pack-subscription-1-month-with-promotion"
                               : "fvd-premium-pack-subscription-1-month";
                case Products.FvdPremiumPackSubscription6Months:
                    return SplitTests.GetSplitTestGroupFor<AdvancedCrossSaleSplitTest>() == AdvancedCrossSaleSplitTest.Groups.Enabled
                               ? "fvd-premium-pack-subscription-6-months-with-promotion"
                               : "fvd-premium-pack-subscription-6-months";
                // Unknown throws InvalidOperationException; any product not listed above throws
                // ArgumentOutOfRangeException.
                case Products.Unknown:
                    throw new InvalidOperationException("Unknown product");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
