/*
 * Builds Super Sale Pack selling wizards from dependencies injected once and shared by every
 * wizard it creates. CreateInstance assembles the full wizard: it fetches the current offer,
 * builds a UI service around a view-models factory, and pairs it with a new state machine that
 * starts in the Initial state. CreateOneClickToCheckoutInstance builds a separate checkout wizard
 * for the same pack and offer source that uses only the FastSpring payment systems and an
 * already-have-key UI. Each call returns a new wizard; nothing is cached between calls.
 */
using System.Globalization;
using Common.DravotoDialogs;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.SuperSale;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Model.FVC;
using Analytics;

namespace Monetization.Wizards
{
    public class SuperSalePackSellingWizardFactory : ISuperSalePackSellingWizardFactory
    {
        private readonly IPack _superSalePack;
        private readonly INavigator _navigator;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly IAlreadyHaveKeyTextProvidersFactory _alreadyHaveKeyTextProvidersFactory;
        private readonly ILicenseChecker _licenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        /// <summary>
        /// Used only as the state machine's executor in CreateInstance.
        /// </summary>
        private readonly IExecutor _asyncExecutor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        /// <summary>
        /// Passed to the offers factory by both Create methods, so the offer is requested again on
        /// every call.
        /// </summary>
        private readonly IUnlimitedPriceProvider _superSalePriceProvider;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        /// <summary>
        /// Passed to both wizard kinds together with the compatibility checker, which decides
        /// between it and the regular FastSpring system.
        /// </summary>
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;        
        private readonly SuperSalePacksSetModel _superSalePackSetModel;
        /// <summary>
        /// Used only by the view-models factory built in CreateInstance.
        /// </summary>
        private readonly CultureInfo _cultureInfo;

        public SuperSalePackSellingWizardFactory(
            IPack superSalePack,
            INavigator navigator,
            IKeyValidationTextProvider keyValidationTextProvider,
            IAlreadyHaveKeyTextProvidersFactory alreadyHaveKeyTextProvidersFactory,
            ILicenseChecker licenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor asyncExecutor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IUnlimitedPriceProvider superSalePriceProvider,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem,
            IReactivateKeyService reactivateKeyService,
            ICompatibilityChecker inAppCompatibilityChecker,
            IPackOffersFactory packOffersFactory,
            IOfferCurrencyProvider offerCurrencyProvider,
            IOfferAnalyticsSender offerAnalyticsSender,
            SuperSalePacksSetModel superSalePackSetModel,
            CultureInfo cultureInfo)
        {
            _superSalePack = superSalePack;
            _navigator = navigator;
            _keyValidationTextProvider = keyValidationTextProvider;
            _alreadyHaveKeyTextProvidersFactory = alreadyHaveKeyTextProvidersFactory;
            _licenseChecker = licenseChecker;
            _dialogShower = dialogShower;
            _asyncExecutor = asyncExecutor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _superSalePriceProvider = superSalePriceProvider;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _packOffersFactory = packOffersFactory;
            _offerCurrencyProvider = offerCurrencyProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _superSalePackSetModel = superSalePackSetModel;
            _cultureInfo = cultureInfo;
        }

        /// <summary>
        /// Builds a fresh UI service, state machine and wizard on every call, so each wizard has
        /// its own session id and starts from Initial. The caller must still call Start on the
        /// result, since construction fires no trigger.
        /// </summary>
        public ISuperSalePackSellingWizard CreateInstance()
        {
            // Requested per call, so a later wizard uses whatever offer the offers factory returns
            // at that time.
            var currentOffer = _packOffersFactory.GetSuperSalePackOffer(_superSalePriceProvider);

            // The UI service gets its own view-models factory, bound to this offer, with a new
            // forms text provider; the final false argument is passed as is.
            var packSaleUiService = new SuperSalePackUiService(
                new SuperSalePackViewModelsFactory(
                    _keyValidationTextProvider,
                    new SuperSalePackFormsTextProvider(),
                    currentOffer,
                    _offerCurrencyProvider,
                    _superSalePackSetModel,
                    _cultureInfo,
                    false),
                _navigator, _dialogShower);

            // The state machine is created here rather than injected, so no two wizards share
            // state; the payment systems, analytics and key services, by contrast, are the same
            // instances for every wizard.
            return new SuperSalePackSellingWizard(
                _superSalePack,
                _licenseChecker,
                new SuperSalePackStateMachine(_asyncExecutor, SuperSalePackSellingState.Initial),                
                packSaleUiService,
                _keyActivationStatisticsSender,
                _analytics,
                _payPalPaymentSystem,
                _fastSpringPaymentSystem,
                _inAppFastSpringPaymentSystem,
                _reactivateKeyService,
                _inAppCompatibilityChecker,
                _offerAnalyticsSender); 
        }

        /// <summary>
        /// Takes no PayPal system, state machine or analytics object. Key entry goes through an
        /// AlreadyHaveKeyUiService and the text provider for the SuperSale type, while payment,
        /// license and key services are the same instances the full wizard uses.
        /// </summary>
        public IOneClickToCheckoutSellingWizard CreateOneClickToCheckoutInstance()
        {
            // Fetched the same way as in CreateInstance, from the same price provider.
            var packOffer = _packOffersFactory.GetSuperSalePackOffer(_superSalePriceProvider);
            var textProvider = _alreadyHaveKeyTextProvidersFactory.Create(AlreadyHaveKeyTextProviderType.SuperSale);

            return new OneClickToCheckoutSellingWizard(
                _superSalePack,
                packOffer,
                _fastSpringPaymentSystem,
                _inAppFastSpringPaymentSystem,
                _inAppCompatibilityChecker,
                new AlreadyHaveKeyUiService(_navigator),
                textProvider,
                _licenseChecker,
                _reactivateKeyService,
                _keyActivationStatisticsSender,
                _dialogShower,
                _offerAnalyticsSender);
        }
    }
}
