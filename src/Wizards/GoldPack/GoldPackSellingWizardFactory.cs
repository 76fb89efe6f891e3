/*
 * Assembles a new gold pack selling wizard on each CreateInstance call. The factory keeps the
 * shared services it receives. Each call builds new text providers, reads the currency and prices,
 * and makes the regular offers and a lifetime discount offer. It then wraps them in view model
 * factories and a new PackSaleUiService, and starts a new GoldPackStateMachine at Initial. Only
 * the purchase form source differs between calls, and it reaches the wizard unchanged.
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
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Wizards.GoldPack
{
    /// <summary>
    /// The fields are shared by every wizard this factory creates. The state machine, the UI
    /// service and the offers are built anew for each call.
    /// </summary>
    public class GoldPackSellingWizardFactory : IGoldPackSellingWizardFactory
    {
        private readonly IPack _goldPack;
        private readonly INavigator _navigator;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _goldPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _asyncExecutor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly IPaymentSystem _stripePaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IReferralSystemService _referralSystemService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;
        private readonly ICountdownModel _discountOfferCountdownModel;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;

        public GoldPackSellingWizardFactory(IPack goldPack,
            INavigator navigator,
            ISubscriptionPricesProvider subscriptionPricesProvider,
            IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider,
            ILicenseChecker goldPackLicenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor asyncExecutor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem,
            IPaymentSystem stripePaymentSystem,
            IReactivateKeyService reactivateKeyService,
            IReferralSystemService referralSystemService,
            IBusinessFeature giraffeDisplayCondition,
            ICompatibilityChecker inAppCompatibilityChecker,
            IPackOffersFactory packOffersFactory,
            IPaymentParametersBuilder paymentParametersBuilder,
            ICountdownModel discountOfferCountdownModel,
            IOfferDesignProvider offerDesignProvider,
            IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender)
        {
            _goldPack = goldPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _goldPackLicenseChecker = goldPackLicenseChecker;
            _dialogShower = dialogShower;
            _asyncExecutor = asyncExecutor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _stripePaymentSystem = stripePaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _referralSystemService = referralSystemService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _packOffersFactory = packOffersFactory;
            _paymentParametersBuilder = paymentParametersBuilder;
            _discountOfferCountdownModel = discountOfferCountdownModel;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
        }

        /// <summary>
        /// purchaseFormSource is not used to build anything here. It is passed to the wizard, which
        /// uses it for the show analytics and the source payment parameter.
        /// </summary>
        public IGoldPackSellingWizard CreateInstance(GoldPackPurchaseFormSource purchaseFormSource)
        {
            var textProvidersFactory = new GoldPackTextProvidersFactory();
            IPackFormsTextProvider packFormTextProvider = textProvidersFactory.CreatePackFormsTextProvider();
            IPackFeaturesTextProvider packFeaturesTextProvider = textProvidersFactory.CreatePackFeaturesTextProvider();

            // The currency is read once per call and shared by the discount offer and its price
            // text, so both use the same currency.
            Currency currency = _offerCurrencyProvider.GetCurrency();

            // The regular offers take their prices from the subscription prices provider.
            var packOffers = _packOffersFactory.GetGoldPackOffers(_subscriptionPricesProvider);

            // The same provider must also supply the discount. The cast throws
            // InvalidCastException if the injected provider does not implement
            // IDiscountPriceProvider, so CreateInstance fails before any wizard exists.
            var discountPriceProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;
            // The discount is always built as a lifetime upgrade of the gold pack, at the
            // discounted price from that provider.
            var discountOffer = new Offer(discountPriceProvider.GetDiscountPrice(), Products.GoldPack, PackType.GoldPack,
                OfferType.LifetimeUpgrade, currency);

            // The text receives both the discount and the discounted price, read again from the
            // provider rather than from discountOffer, plus the sign of the current currency.
            var discountOfferTextProvider = new GiraffeOfferTextProvider(Resources.Monetization.CarambaForGoldPack, 
                discountPriceProvider.GetDiscount(), discountPriceProvider.GetDiscountPrice(), currency.ToCurrencySign());

            // The countdown model is a single factory field, so every wizard built here is given
            // the same countdown instance.
            var discountOfferViewModelFactory = new DiscountOfferViewModelFactory(discountOffer, discountOfferTextProvider,
                packFormTextProvider, _discountOfferCountdownModel);

            // The final true turns on the referral system in the key entry, which lets its free-key
            // link show.
            var packSaleUiService = new PackSaleUiService(
                new PackViewModelsFactory(_keyValidationTextProvider, packFormTextProvider, packFeaturesTextProvider, 
                    _offerDesignProvider, discountOfferViewModelFactory, packOffers, true), _navigator, _dialogShower);

            // Each wizard gets a new state machine started at Initial on the injected executor. It
            // also gets the static DotNetFrameworkVersionChecker.Instance rather than an injected
            // checker, and the wizard uses that checker to decide whether the Stripe path is
            // possible.
            return new GoldPackSellingWizard(_goldPack, _goldPackLicenseChecker,
                new GoldPackStateMachine(_asyncExecutor, GoldPackSellingState.Initial),
                packSaleUiService,  _keyActivationStatisticsSender, _analytics, _payPalPaymentSystem, _fastSpringPaymentSystem,
                _inAppFastSpringPaymentSystem, _stripePaymentSystem, DotNetFrameworkVersionChecker.Instance, _reactivateKeyService, 
                _referralSystemService, _giraffeDisplayCondition, _inAppCompatibilityChecker, purchaseFormSource, 
                _paymentParametersBuilder, _offerAnalyticsSender, _discountOfferAnalyticsSender);
        }
    }
}
