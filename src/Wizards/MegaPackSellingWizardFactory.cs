/*
 * Builds a new MegaPack selling wizard on each request, assembling its UI stack around the
 * long-lived services injected here. CreateInstance makes new text providers and asks the offers
 * factory for MegaPack offers priced by the subscription prices provider. It wraps them in a
 * view-model factory and a PackSaleUiService, then passes that UI service, a new state machine and
 * the payment, licensing and analytics services to MegaPackSellingWizard. The injected services
 * are shared by every wizard this factory creates. The text providers, view models, UI service and
 * state machine belong to one wizard only, and the caller's purchase form source goes into the
 * wizard unchanged.
 */
using System.Collections.Generic;
using Analytics;
using Common.Experiments.Tools;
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
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Wizards
{
    public class MegaPackSellingWizardFactory : IMegaPackSellingWizardFactory
    {
        /// <summary>
        /// The pack being sold; the same instance is handed to every wizard this factory creates.
        /// </summary>
        private readonly IPack _megaPack;
        private readonly INavigator _navigator;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _megaPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _asyncExecutor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        /// <summary>
        /// The three payment systems all have the IPaymentSystem type, so the caller must supply
        /// them in constructor order: PayPal, FastSpring, then in-app FastSpring. Swapping them
        /// still compiles but sends payments to the wrong system.
        /// </summary>
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IExtendablePaymentParametersBuilder _paymentsParametersBuilder;
        /// <summary>
        /// Only stores its arguments and checks none of them for null. A missing dependency shows
        /// up later, for example in CreateInstance when the offers factory is called.
        /// </summary>
        public MegaPackSellingWizardFactory(IPack megaPack,
                                            INavigator navigator,
                                            ISubscriptionPricesProvider subscriptionPricesProvider,
                                            IKeyValidationTextProvider keyValidationTextProvider,
                                            ILicenseChecker megaPackLicenseChecker,
                                            INotifyDialogShower dialogShower,
                                            IExecutor asyncExecutor,
                                            IKeyActivationStatisticsSender keyActivationStatisticsSender,
                                            IAnalytics analytics,
                                            IPaymentSystem payPalPaymentSystem,
                                            IPaymentSystem fastSpringPaymentSystem,
                                            IPaymentSystem inAppFastSpringPaymentSystem,
                                            ICompatibilityChecker inAppCompatibilityChecker,
                                            IReactivateKeyService reactivateKeyService,
                                            IPackOffersFactory packOffersFactory,
                                            IOfferDesignProvider offerDesignProvider,
                                            IOfferAnalyticsSender offerAnalyticsSender,
                                            IExtendablePaymentParametersBuilder paymentsParametersBuilder)
        {
            _megaPack = megaPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _megaPackLicenseChecker = megaPackLicenseChecker;
            _dialogShower = dialogShower;
            _asyncExecutor = asyncExecutor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _packOffersFactory = packOffersFactory;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _paymentsParametersBuilder = paymentsParametersBuilder;
        }
        /// <summary>
        /// Each call returns an independent wizard. Two calls give two wizards with separate state
        /// machines and UI services that still share the injected pack, payment systems and
        /// analytics.
        /// </summary>
        public IMegaPackSellingWizard CreateInstance(MegaPackPurchaseFormSource purchaseFormSource)
        {
            var textProvidersFactory = new MegaPackTextProvidersFactory();
            IPackFormsTextProvider packFormsTextProvider = textProvidersFactory.CreatePackFormsTextProvider();
            IPackFeaturesTextProvider packFeaturesTextProvider = textProvidersFactory.CreatePackFeaturesTextProvider();
            // Offers are requested once per wizard through the shared prices provider and go only
            // into the view-model factory below.
            IEnumerable<IOffer> offers = _packOffersFactory.GetMegaPackOffers(_subscriptionPricesProvider);
            // The discount slot is filled with a stub factory, which is where the MegaPack wizard
            // differs from the Mp3 one (the Mp3 factory passes a real discount factory). The final
            // false leaves the referral free-key link off in the key entry.
            var packViewModelsFactory = new PackViewModelsFactory(_keyValidationTextProvider, packFormsTextProvider, packFeaturesTextProvider, _offerDesignProvider,
                                                                  DiscountOfferViewModelFactory.GetStub(), offers, false);
            // The wizard gets only this service for showing forms and dialogs, not the navigator
            // or dialog shower directly.
            var packSaleUiService = new PackSaleUiService(packViewModelsFactory, _navigator, _dialogShower);
            // A new MegaPackStateMachine starting at MegaPackSellingState.Initial is made per
            // wizard, so no flow state carries over between purchases. purchaseFormSource is
            // forwarded as given; ToAnalyticsString maps its three named values to labels and
            // throws on any other.
            return new MegaPackSellingWizard(_megaPack,
                                             _megaPackLicenseChecker,
                                             new MegaPackStateMachine(_asyncExecutor, MegaPackSellingState.Initial),
                                             packSaleUiService,
                                             _keyActivationStatisticsSender,
                                             _analytics,
                                             _payPalPaymentSystem,
                                             _fastSpringPaymentSystem, 
                                             _inAppFastSpringPaymentSystem,
                                             _inAppCompatibilityChecker,
                                             _reactivateKeyService, 
                                             _offerAnalyticsSender, 
                                             _paymentsParametersBuilder, 
                                             purchaseFormSource);
        }
    }
}
