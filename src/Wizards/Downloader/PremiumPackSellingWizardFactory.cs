/*
 * Configures the shared wizard factory for the Premium pack. It fixes the pack type to Premium,
 * sets the title used in the discount offer text, and builds the discount offer as a yearly
 * Premium offer for the Downloader product.
 */
using Common.Features;
using Common.DravotoDialogs;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Resources;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Services.TextProviders.PackFeatures;
using Analytics;
using MonetizationResource = Monetization.Resources.Monetization;

namespace Monetization.Wizards.Downloader
{
    public class PremiumPackSellingWizardFactory : PremiumPackSellingWizardFactoryBase
    {
        /// <summary>
        /// Forwards every dependency unchanged to the base and adds PackType.Premium, which the
        /// base passes to each wizard for its analytics and offer handling.
        /// </summary>
        public PremiumPackSellingWizardFactory(
            IPack pack,
            INavigator navigator,
            IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider,
            ILicenseChecker packLicenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor executor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IPackFormsTextProvider packFormTextProvider,
            IPackFeaturesTextProvider packFeaturesTextProvider,
            IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition,
            IGift unlimitedDownloadsGift,
            IAnalytics analytics,
            IPaymentParametersBuilder paymentParametersBuilder,
            IFvdPackOffersFactory packOffersFactory,
            ISubscriptionPricesProvider subscriptionPricesProvider,
            IDiscountPriceProvider discountPriceProvider,
            ICountdownModel discountOfferCountdownModel
        )
        : base(
                pack,
                navigator,
                offerCurrencyProvider,
                keyValidationTextProvider, 
                packLicenseChecker,
                dialogShower,
                executor,
                keyActivationStatisticsSender,
                payPalPaymentSystem,
                fastSpringPaymentSystem,
                packFormTextProvider,
                packFeaturesTextProvider,
                reactivateKeyService,
                giraffeDisplayCondition,
                unlimitedDownloadsGift,
                analytics,
                paymentParametersBuilder,
		        packOffersFactory,
		        subscriptionPricesProvider,
                discountPriceProvider,
                discountOfferCountdownModel,
                PackType.Premium
             )
        {
            // Set in the constructor so it is in place before CreateInstance reads it.
            GiraffeOfferTitle = MonetizationResource.CarambaForPremiumPack;
        }

        /// <summary>
        /// CreateInstance calls this with the price from the discount price provider. For example,
        /// 14.99 in the user's currency yields a Year offer priced 14.99 for the Premium pack on
        /// Downloader.
        /// </summary>
        protected override IOffer CreateDiscountOffer(double discountPrice,  Currency currency)
        {
            return new Offer(
                discountPrice,
                Products.Downloader,
                PackType.Premium,
                OfferType.Year,
                currency,
                null,
                0
            );
        }
    }
}
