/*
 * Builds the selling wizard for the remove-branding pack on top of the premium pack base factory.
 * The constructor forwards every dependency to the base with PackType.RemoveBrandingPack fixed and
 * then sets the discount offer title. The one override supplies the discount offer from a price
 * and a currency it receives.
 */
using Analytics;
using Common.Features;
using Common.DravotoDialogs;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Model;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Wizards.Downloader
{
    public class FvdRemoveBrandingPackSellingWizardFactory : PremiumPackSellingWizardFactoryBase
    {
        /// <summary>
        /// Takes the services the base needs and passes them through in the base's order; the pack
        /// type is chosen here rather than by the caller.
        /// </summary>
        public FvdRemoveBrandingPackSellingWizardFactory(IPack pack, INavigator navigator, IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider, ILicenseChecker packLicenseChecker, INotifyDialogShower dialogShower,
            IExecutor executor, IKeyActivationStatisticsSender keyActivationStatisticsSender, IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem, IPackFormsTextProvider packFormTextProvider, IPackFeaturesTextProvider packFeaturesTextProvider,
            IReactivateKeyService reactivateKeyService, IBusinessFeature giraffeDisplayCondition, IGift unlimitedDownloadsGift,
            IAnalytics analytics, IPaymentParametersBuilder paymentParametersBuilder, IFvdPackOffersFactory packOffersFactory,
            ISubscriptionPricesProvider subscriptionPricesProvider, IDiscountPriceProvider discountPriceProvider, ICountdownModel discountOfferCountdownModel) :
            base(pack, navigator, offerCurrencyProvider, keyValidationTextProvider, packLicenseChecker, dialogShower, executor,
            keyActivationStatisticsSender, payPalPaymentSystem, fastSpringPaymentSystem, packFormTextProvider, packFeaturesTextProvider,
            reactivateKeyService, giraffeDisplayCondition, unlimitedDownloadsGift, analytics, paymentParametersBuilder, packOffersFactory,
            subscriptionPricesProvider, discountPriceProvider, discountOfferCountdownModel, PackType.RemoveBrandingPack)
        {
            // Runs after the base constructor has finished, so any value the base assigned to
            // GiraffeOfferTitle is overwritten with the remove-branding text.
            GiraffeOfferTitle = Resources.Monetization.CarambaForRemoveBrandingPack;
        }

        /// <summary>
        /// Receives the discounted price and currency and always returns a lifetime upgrade of the
        /// remove-branding product, so this discount is never built as a one-year offer.
        /// </summary>
        protected override IOffer CreateDiscountOffer(double discountPrice, Currency currency)
        {
            return new Offer(discountPrice, Products.RemoveBrandingPack, PackType.RemoveBrandingPack, OfferType.LifetimeUpgrade, currency);
        }
    }
}
