/*
 * Builds a new Mp3 pack selling wizard on each request, with a discount offer on top of the
 * regular offers. CreateInstance reads the currency and the discount price and amount from the
 * subscription prices provider, then builds a discount Offer, its text provider and a discount
 * view-model factory. These go, with the regular offers and the referral link switched on, into a
 * PackViewModelsFactory. That factory, the navigator and the dialog shower make up a
 * PackSaleUiService, which is handed with a new state machine and the shared services to
 * Mp3PackSellingWizard. Injected services, including the countdown model, are shared by every
 * wizard created here.
 */
using Analytics;
using Common.DravotoDialogs;
using Common.Features;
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
    public class Mp3PackSellingWizardFactory : IMp3PackSellingWizardFactory
    {
        private readonly IPack _mp3Pack;
        private readonly INavigator _navigator;
        /// <summary>
        /// CreateInstance casts this to IDiscountPriceProvider, so it must implement that interface
        /// as well, or every CreateInstance call throws InvalidCastException.
        /// </summary>
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _licenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _executor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IReferralSystemService _referralSystemService;
        /// <summary>
        /// Passed to the wizard, which shows the discount offer only while this applies and closes
        /// the flow otherwise.
        /// </summary>
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPackOffersFactory _packOffersFactory;
        /// <summary>
        /// This one countdown model goes into every discount view-model factory, so all wizards
        /// from this factory share it.
        /// </summary>
        private readonly ICountdownModel _discountOfferCountdownModel;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        /// <summary>
        /// The three IPaymentSystem parameters are told apart only by position: PayPal, FastSpring,
        /// then in-app FastSpring. The constructor stores everything without checks.
        /// </summary>
        public Mp3PackSellingWizardFactory(IPack mp3Pack, 
                                            INavigator navigator, 
                                            ISubscriptionPricesProvider subscriptionPricesProvider, 
                                            IOfferCurrencyProvider offerCurrencyProvider,
                                            IKeyValidationTextProvider keyValidationTextProvider, 
                                            ILicenseChecker licenseChecker, 
                                            INotifyDialogShower dialogShower, 
                                            IExecutor executor, 
                                            IKeyActivationStatisticsSender keyActivationStatisticsSender, 
                                            IAnalytics analytics,
                                            IPaymentSystem payPalPaymentSystem,
                                            IPaymentSystem fastSpringPaymentSystem,
                                            IPaymentSystem inAppFastSpringPaymentSystem,
                                            ICompatibilityChecker inAppCompatibilityChecker,
                                            IReactivateKeyService reactivateKeyService,
                                            IReferralSystemService referralSystemService,
                                            IBusinessFeature giraffeDisplayCondition, 
                                            IPackOffersFactory packOffersFactory, 
                                            ICountdownModel discountOfferCountdownModel,
                                            IOfferDesignProvider offerDesignProvider,
                                            IOfferAnalyticsSender offerAnalyticsSender,
                                            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender)
        {
            _mp3Pack = mp3Pack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _licenseChecker = licenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _referralSystemService = referralSystemService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _packOffersFactory = packOffersFactory;
            _discountOfferCountdownModel = discountOfferCountdownModel;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
         }

        /// <summary>
        /// Each call builds a separate UI stack and state machine, so wizards from repeated calls
        /// do not share flow state.
        /// </summary>
        public IMp3PackSellingWizard CreateInstance()
        {
            var textProvidersFactory = new Mp3PackTextProvidersFactory();
            IPackFormsTextProvider packFormsTextProvider = textProvidersFactory.CreatePackFormsTextProvider();
            IPackFeaturesTextProvider packFeaturesTextProvider = textProvidersFactory.CreatePackFeaturesTextProvider();

            // The currency is read once and used both for the discount Offer and, as a currency
            // sign, in the discount text.
            var currency = _offerCurrencyProvider.GetCurrency();
            var discountPriceProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;
            // The regular offers use the same prices provider that is cast for the discount values
            // above.
            var offersInfo = _packOffersFactory.GetMp3PackOffers(_subscriptionPricesProvider);
            // The discount offer is always an Unlimited Mp3 offer for Products.ColorsOnlyUnlimited
            // at the provider's discount price. GetDiscountPrice is called separately here and for
            // the text provider below.
            var discountOffer = new Offer(discountPriceProvider.GetDiscountPrice(), Products.ColorsOnlyUnlimited, 
                                        PackType.Mp3, OfferType.Unlimited, currency, null, 0);

            // The discount form's text combines a resource string with the discount amount, the
            // discount price and the sign derived from the currency read above.
            var giraffeOfferTextProvider = new GiraffeOfferTextProvider(Resources.Monetization.CarambaForMp3Pack, discountPriceProvider.GetDiscount(),
                                                              discountPriceProvider.GetDiscountPrice(), currency.ToCurrencySign());

            // This factory is wired to the real discount offer, its texts and the shared
            // countdown.
            var discountOfferViewModelFactory = new DiscountOfferViewModelFactory(discountOffer,giraffeOfferTextProvider,
                                                packFormsTextProvider, _discountOfferCountdownModel);

            // The final true turns on the referral system in the key entry, which lets its
            // free-key link show. The MegaPack factory passes false.
            var packViewModelsFactory = new PackViewModelsFactory(_keyValidationTextProvider, packFormsTextProvider, packFeaturesTextProvider, _offerDesignProvider,
                                                                  discountOfferViewModelFactory, offersInfo, true);

            // A new MegaPack-style UI service per wizard, built around this wizard's own
            // view-model factory.
            var packSaleUiService = new PackSaleUiService(packViewModelsFactory, _navigator, _dialogShower);
            // The new state machine starts at Mp3PackSellingState.Initial, and the wizard's
            // constructor subscribes to it immediately, so the caller only needs to call Start.
            return new Mp3PackSellingWizard(_mp3Pack, 
                                            _licenseChecker, 
                                            new Mp3PackStateMachine(_executor,Mp3PackSellingState.Initial), 
                                            packSaleUiService, 
                                            _keyActivationStatisticsSender,
                                            _analytics,
                                            _payPalPaymentSystem, 
                                            _fastSpringPaymentSystem,
                                            _inAppFastSpringPaymentSystem,
                                            _inAppCompatibilityChecker,
                                            _reactivateKeyService,
                                            _referralSystemService,
                                            _giraffeDisplayCondition,
                                            _offerAnalyticsSender,
                                            _discountOfferAnalyticsSender);
        }
    }
}
