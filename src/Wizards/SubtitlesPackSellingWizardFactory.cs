/*
 * Builds a subtitles pack sales wizard for a given opening source. Services injected once are
 * shared by every wizard this factory creates. Each CreateInstance call builds fresh text
 * providers, offers, a discount offer, view-model factories, a UI service and a state machine
 * starting in the Initial state. The returned wizard shows nothing until Start is called on it.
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

namespace Monetization.Wizards
{
    /// <summary>
    /// Holds only injected dependencies and no per-wizard state, so repeated CreateInstance calls
    /// never share UI or state-machine objects.
    /// </summary>
    public class SubtitlesPackSellingWizardFactory : ISubtitlesPackSellingWizardFactory
    {
        private readonly IPack _subtitlesPack;
        private readonly INavigator _navigator;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _subtitlesPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _executor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPackOffersFactory _packOffersFactory;
        /// <summary>
        /// Countdown for the discount offer. The same instance goes into every wizard's discount
        /// view-model factory, so all wizards share it.
        /// </summary>
        private readonly ICountdownModel _discountOfferCountdownModel;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;

        public SubtitlesPackSellingWizardFactory(
            IPack subtitlesPack,
            INavigator navigator,
            ISubscriptionPricesProvider subscriptionPricesProvider,
            IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider,
            ILicenseChecker subtitlesPackLicenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor executor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem,
            ICompatibilityChecker inAppCompatibilityChecker,
            IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition,
            IPackOffersFactory packOffersFactory,
            ICountdownModel discountOfferCountdownModel,
            IOfferDesignProvider offerDesignProvider,
            IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender)
        {
            _subtitlesPack = subtitlesPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _subtitlesPackLicenseChecker = subtitlesPackLicenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _packOffersFactory = packOffersFactory;
            _discountOfferCountdownModel = discountOfferCountdownModel;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
        }

        public ISubtitlesPackSellingWizard CreateInstance(SubtitlesPackPurchaseFormSource purchaseFormSource)
        {
            // Text providers are created fresh for each wizard. The same pack forms provider feeds
            // both the discount offer and the main view models.
            var packForms = new SubtitlesPackFormsTextProvider();
            var features = new SubtitlesPackFeaturesTextProvider();

            // Read once and used both for the discount offer and for the currency sign in its
            // text, so the two match within one wizard.
            var currency = _offerCurrencyProvider.GetCurrency();

            // The subscription prices provider also serves as the discount price source for the
            // discount offer; it must also implement IDiscountPriceProvider, or this cast throws
            // InvalidCastException.
            IDiscountPriceProvider discountPriceProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;
            // Regular offers come from the pack offers factory, based on the subscription prices.
            var offers = _packOffersFactory.GetSubtitlesPackOffers(_subscriptionPricesProvider);

            // The discount offer is a Lifetime subtitle offer at the provider's discount price, in
            // the currency read above.
            var giraffeOffer = new Offer(discountPriceProvider.GetDiscountPrice(), Products.Caption, PackType.Subtitle,
                                         OfferType.Lifetime, currency);
            // Gets the discount amount, the discount price and the currency sign that make up the
            // discount offer's wording.
            var discountTextProvider = new GiraffeOfferTextProvider(global::Monetization.Resources.Monetization.CarambaForSubtitlesPack,
                                                                    discountPriceProvider.GetDiscount(),
                                                                    discountPriceProvider.GetDiscountPrice(),
                                                                    currency.ToCurrencySign());

            // Built before the main view-model factory because PackViewModelsFactory takes it as
            // an argument, together with the regular offers.
            var discountOfferViewModelFactory = new DiscountOfferViewModelFactory(giraffeOffer, discountTextProvider,
                                                                                  packForms, _discountOfferCountdownModel);

            var viewModelsFactory = new PackViewModelsFactory(_keyValidationTextProvider, packForms, features,
                                                              _offerDesignProvider, discountOfferViewModelFactory, offers, false);

            // One UI service per wizard. The wizard passes itself to it in its constructor as the
            // handler for user actions.
            var packSaleUiService = new PackSaleUiService(viewModelsFactory, _navigator, _dialogShower);

            // Each wizard gets its own state machine starting in Initial, while the payment
            // systems, license checker, analytics senders and other services are the factory's
            // shared instances. purchaseFormSource decides which show-wizard analytics event is
            // sent.
            return new SubtitlesPackSellingWizard(_subtitlesPack, _subtitlesPackLicenseChecker,
                                                    new SubtitlesPackStateMachine(_executor, SubtitlesPackSellingState.Initial),
                                                    packSaleUiService, _keyActivationStatisticsSender, _analytics, _payPalPaymentSystem,
                                                    _fastSpringPaymentSystem, _inAppFastSpringPaymentSystem,
                                                    _inAppCompatibilityChecker, _reactivateKeyService, _giraffeDisplayCondition,
                                                    purchaseFormSource, _offerAnalyticsSender, _discountOfferAnalyticsSender);
        }
    }
}
