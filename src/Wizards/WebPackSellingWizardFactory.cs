/*
 * Builds a web pack selling wizard on request. The factory holds the shared services it was given.
 * Each CreateInstance call makes a fresh state machine, fresh text providers, view model factories
 * and UI service, and takes the current currency and prices from the providers. The injected
 * services, including the pack, the payment systems and the countdown model, are passed on
 * unchanged, so every wizard it creates shares them.
 */
using Common.DravotoDialogs;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Resources;
using Monetization.Services;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Analytics;
using Common.Features;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services.TextProviders;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Model;

namespace Monetization.Wizards
{
    /// <summary>
    /// Keeps the injected services so that it can put a separate wizard together on each call.
    /// </summary>
    public class WebPackSellingWizardFactory: IWebPackSellingWizardFactory
    {
        private readonly IPack _webPack;
        private readonly INavigator _navigator;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _webPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _asyncExecutor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        /// <summary>
        /// This one countdown model is handed to the discount view model factory of every wizard
        /// created, so all instances share it.
        /// </summary>
        private readonly ICountdownModel _discountOfferCountdownModel;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;

        public WebPackSellingWizardFactory(IPack webPack, 
            INavigator navigator, 
            ISubscriptionPricesProvider subscriptionPricesProvider, 
            IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider, 
            ILicenseChecker webPackLicenseChecker, 
            INotifyDialogShower dialogShower, 
            IExecutor asyncExecutor, 
            IKeyActivationStatisticsSender keyActivationStatisticsSender, 
            IAnalytics analytics, 
            IPaymentSystem payPalPaymentSystem, 
            IPaymentSystem fastSpringPaymentSystem, 
            IReactivateKeyService reactivateKeyService, 
            IBusinessFeature giraffeDisplayCondition, 
            IPackOffersFactory packOffersFactory, 
            IPaymentSystem inAppFastSpringPaymentSystem, 
            ICompatibilityChecker inAppCompatibilityChecker, 
            ICountdownModel discountOfferCountdownModel, 
            IOfferDesignProvider offerDesignProvider, 
            IOfferAnalyticsSender offerAnalyticsSender, 
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender)
        {
            _webPack = webPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _webPackLicenseChecker = webPackLicenseChecker;
            _dialogShower = dialogShower;
            _asyncExecutor = asyncExecutor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _packOffersFactory = packOffersFactory;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _discountOfferCountdownModel = discountOfferCountdownModel;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
        }

        /// <summary>
        /// Creates a new wizard. The state machine and UI objects belong to that instance, while
        /// the injected services are shared.
        /// </summary>
        public IWebPackSellingWizard CreateInstance()
        {
            // Shared
            var webPackFormsTextProvider = new WebPackFormsTextProvider();
            var webPackFeaturesTextProvider = new WebPackFeaturesTextProvider();
            
            // Discount
            var currency = _offerCurrencyProvider.GetCurrency();
            // The explicit cast requires the subscription prices provider to also implement
            // IDiscountPriceProvider. Otherwise it throws InvalidCastException.
            var discountPrices = (IDiscountPriceProvider)_subscriptionPricesProvider;
            // The regular offers come from the pack offers factory. The single discounted offer is
            // built separately on the next line from the discount price.
            var offers = _packOffersFactory.GetWebPackOffers(_subscriptionPricesProvider);
            var offer = new Offer(discountPrices.GetDiscountPrice(), Products.Converter, PackType.Web, OfferType.Discounted, currency);

            // Receives the discount, the discounted price and the currency sign together with the
            // resource text. Because GetDiscountPrice is called again here, the text shows the
            // same price as the offer only if the provider returns the same value each time.
            var giraffeOfferTextProvider = new GiraffeOfferTextProvider(Monetization.Resources.Monetization.CarambaForWebPack, discountPrices.GetDiscount(), discountPrices.GetDiscountPrice(), currency.ToCurrencySign());
            var discountOfferViewModelFactory = new DiscountOfferViewModelFactory(offer, giraffeOfferTextProvider, webPackFormsTextProvider, _discountOfferCountdownModel);

            // The view model factory combines the shared text providers, the design provider, the
            // discount view model factory and the regular offers. The UI service then wraps it
            // together with the navigator and the dialog shower.
            var packSaleUiService = new PackSaleUiService(new PackViewModelsFactory(_keyValidationTextProvider, webPackFormsTextProvider, webPackFeaturesTextProvider, _offerDesignProvider, discountOfferViewModelFactory, offers), _navigator, _dialogShower);
            return new WebPackSellingWizard(_webPack,
                _webPackLicenseChecker,
                new WebPackStateMachine(_asyncExecutor), 
                packSaleUiService,
                _keyActivationStatisticsSender,
                _analytics,
                _payPalPaymentSystem,
                _fastSpringPaymentSystem,
                _reactivateKeyService,
                _giraffeDisplayCondition,
                _inAppFastSpringPaymentSystem,
                _inAppCompatibilityChecker,
                _offerAnalyticsSender,
                _discountOfferAnalyticsSender);
        }
    }
}
