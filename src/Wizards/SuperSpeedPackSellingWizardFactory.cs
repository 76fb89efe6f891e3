/*
 * Builds sale wizards for the pack from dependencies injected once into the factory.
 * CreateInstance assembles a fresh object graph on every call: text providers, a discounted annual
 * offer, view model factories, a new PackSaleUiService and a new SuperSpeedPackStateMachine. It
 * passes all of these to SuperSpeedPackSellingWizard. CreateOneClickToCheckoutInstance instead
 * wraps the first of the pack's offers in a checkout wizard that gets only the FastSpring payment
 * systems. Payment systems, analytics senders, the license checker and the executor are shared by
 * every wizard, while the UI service and state machine are new for each one.
 */
using System.Linq;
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
using Monetization.Resources;
using Monetization.Services;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Wizards;
using Monetization.Services.AnalyticsSenders;

namespace Monetization.Wizards
{
    public class SuperSpeedPackSellingWizardFactory : ISuperSpeedPackSellingWizardFactory
    {
        private readonly IPack _superSpeedPack;
        private readonly INavigator _navigator;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly IAlreadyHaveKeyTextProvidersFactory _alreadyHaveKeyTextProvidersFactory;
        /// <summary>
        /// The same checker validates typed keys in every wizard this factory creates, including
        /// the one-click wizard.
        /// </summary>
        private readonly ILicenseChecker _superSpeedPackLicenseChecker; 
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _executor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly IPaymentSystem _stripePaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly ISpeedPackOfferPlacementStateMachine _speedPackOfferPlacementStateMachine;
        /// <summary>
        /// This single countdown instance goes into every discount view model factory built by
        /// CreateInstance, so all wizards share one countdown.
        /// </summary>
        private readonly ICountdownModel _discountOfferCountdownModel;
        private readonly IOfferDesignProvider _offerDesignProvider;

        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;

        public SuperSpeedPackSellingWizardFactory(IPack superSpeedPack, INavigator navigator, 
            ISubscriptionPricesProvider subscriptionPricesProvider, IOfferCurrencyProvider offerCurrencyProvider, IKeyValidationTextProvider keyValidationTextProvider, 
            IAlreadyHaveKeyTextProvidersFactory alreadyHaveKeyTextProvidersFactory, ILicenseChecker superSpeedPackLicenseChecker,
            INotifyDialogShower dialogShower, IExecutor executor, IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics, IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastSpringPaymentSystem, IPaymentSystem stripePaymentSystem,
            ICompatibilityChecker inAppCompatibilityChecker, IReactivateKeyService reactivateKeyService, IBusinessFeature giraffeDisplayCondition, IPackOffersFactory packOffersFactory,
            ISpeedPackOfferPlacementStateMachine speedPackOfferPlacementStateMachine, ICountdownModel discountOfferCountdownModel, IOfferDesignProvider offerDesignProvider,
            IOfferAnalyticsSender offerAnalyticsSender, IDiscountOfferAnalyticsSender discountOfferAnalyticsSender)
        {
            _superSpeedPack = superSpeedPack; 
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _alreadyHaveKeyTextProvidersFactory = alreadyHaveKeyTextProvidersFactory;
            _superSpeedPackLicenseChecker = superSpeedPackLicenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _stripePaymentSystem = stripePaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _packOffersFactory = packOffersFactory;
            _speedPackOfferPlacementStateMachine = speedPackOfferPlacementStateMachine;
            _discountOfferCountdownModel = discountOfferCountdownModel;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
        }

        public ISuperSpeedPackSellingWizard CreateInstance()
        {
            // Text providers are created per call, so wizards do not share them.
            var superSpeedPackFormsTextProvider = new SuperSpeedPackFormsTextProvider();
            var speedPackFeaturesTextProvider = new SuperSpeedPackFeaturesTextProvider();

            // The currency is read once and used for both the offer and the displayed sign, so the
            // two agree within one wizard.
            var offerCurrency = _offerCurrencyProvider.GetCurrency();
            // The cast is unchecked: the injected subscription prices provider must also implement
            // IDiscountPriceProvider, otherwise CreateInstance throws InvalidCastException.
            var discountOfferPriceProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;
            var superSpeedPackOffers = _packOffersFactory.GetSuperSpeedPackOffers(_subscriptionPricesProvider);

            // The discount offer is fixed to the annual product type. GetDiscountPrice is called
            // here and again for the text, so both calls must return the same value for the offer
            // and its wording to match.
            var giraffeOffer = new Offer(discountOfferPriceProvider.GetDiscountPrice(), Products.TalkBox, PackType.SuperSpeed, OfferType.AnnualProduct, offerCurrency);
            var giraffeOfferTextProvider = new GiraffeOfferTextProvider(Resources.Monetization.CarambaForSuperSpeedPack,
                                                    discountOfferPriceProvider.GetDiscount(),
                                                    discountOfferPriceProvider.GetDiscountPrice(),
                                                    offerCurrency.ToCurrencySign());
            var discountOfferViewModelFactory = new DiscountOfferViewModelFactory(giraffeOffer, giraffeOfferTextProvider, superSpeedPackFormsTextProvider, _discountOfferCountdownModel);
            // The UI service gets the discount view model factory and the regular pack offers
            // through PackViewModelsFactory. It is then handed to the wizard, which initializes
            // its view models in its constructor.
            var packSaleUiService = new PackSaleUiService(new PackViewModelsFactory(_keyValidationTextProvider, superSpeedPackFormsTextProvider, speedPackFeaturesTextProvider, _offerDesignProvider, discountOfferViewModelFactory, superSpeedPackOffers), _navigator, _dialogShower);
            // Each wizard gets its own state machine built on the shared executor. The framework
            // version checker is the process-wide singleton rather than an injected dependency.
            return new SuperSpeedPackSellingWizard(_superSpeedPack, _superSpeedPackLicenseChecker, new SuperSpeedPackStateMachine(_executor), packSaleUiService, _keyActivationStatisticsSender,
                _analytics, _payPalPaymentSystem, _fastSpringPaymentSystem, _inAppFastSpringPaymentSystem, _stripePaymentSystem, DotNetFrameworkVersionChecker.Instance, _inAppCompatibilityChecker, _reactivateKeyService,
                _giraffeDisplayCondition, _speedPackOfferPlacementStateMachine, _offerAnalyticsSender, _discountOfferAnalyticsSender);
        }

        public IOneClickToCheckoutSellingWizard CreateOneClickToCheckoutInstance()
        {
            // First() throws InvalidOperationException if the factory returns no offers for this
            // pack.
            var offer = _packOffersFactory.GetSuperSpeedPackOffers(_subscriptionPricesProvider).First();
            // The one-click wizard shows the already-have-key text through its own
            // AlreadyHaveKeyUiService instead of a PackSaleUiService.
            var alreadyHaveKeyTextProvider = _alreadyHaveKeyTextProvidersFactory.Create(AlreadyHaveKeyTextProviderType.SuperSpeed);
            return new OneClickToCheckoutSellingWizard(_superSpeedPack, offer, _fastSpringPaymentSystem, _inAppFastSpringPaymentSystem,_inAppCompatibilityChecker, 
                new AlreadyHaveKeyUiService(_navigator), alreadyHaveKeyTextProvider, _superSpeedPackLicenseChecker, _reactivateKeyService, _keyActivationStatisticsSender, _dialogShower,
                _offerAnalyticsSender);
        }
    }
}
