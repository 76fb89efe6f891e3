/*
 * Assembles a pack-selling wizard that presents a single exit-offer deal. The constructor only
 * stores dependencies. All per-wizard objects are built in CreateInstance: the currency is read,
 * the exit offer is obtained from the offers factory, view models and UI service are built around
 * that one offer, and a state machine runs on the injected executor. The finished wizard receives
 * the pack, license checker, four payment systems, a compatibility checker and the reactivation
 * and exit-offer event services.
 */
using Analytics;
using Common.DravotoDialogs;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.DesignProviders;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.KingLevel;
using System.Collections.Generic;

namespace Monetization.Wizards
{
    public class FvcPackThroughExitOfferSellingWizardFactory : IPackThroughExitOfferSellingWizardFactory
    {
        /// <summary>
        /// Four arguments share the IPaymentSystem type. They are told apart only by position
        /// (PayPal, FastSpring, in-app FastSpring, Stripe), so swapping two still compiles but
        /// routes payments to the wrong system.
        /// </summary>
        public FvcPackThroughExitOfferSellingWizardFactory(IPack pack, IAnalytics analytics, INavigator navigator, IUnlimitedPriceProvider exitOfferPriceProvider, IOfferCurrencyProvider offerCurrencyProvider, IKeyValidationTextProvider keyValidationTextProvider, ILicenseChecker premiumPackLicenseChecker, INotifyDialogShower dialogShower, IExecutor executor, IKeyActivationStatisticsSender keyActivationStatisticsSender, IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastSpringPaymentSystem, IPaymentSystem stripePaymentSystem, ICompatibilityChecker inAppCompatibilityChecker, IReactivateKeyService reactivateKeyService, IPackOffersFactory packOffersFactory, IExitOfferEventsFactory exitOfferEventsFactory)
        {
            _pack = pack;
            _analytics = analytics;
            _navigator = navigator;
            _exitOfferPriceProvider = exitOfferPriceProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _premiumPackLicenseChecker = premiumPackLicenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _stripePaymentSystem = stripePaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _packOffersFactory = packOffersFactory;
            _exitOfferEventsFactory = exitOfferEventsFactory;
        }

        #region IPackThroughExitOfferSellingWizardFactory

        /// <summary>
        /// Builds a fresh UI service, view-model factory and state machine on every call. The pack,
        /// payment systems and other services are shared between instances.
        /// </summary>
        public IPackThroughExitOfferSellingWizard CreateInstance()
        {
            // The currency is read here, at creation time, so each new wizard picks up the current
            // value rather than one fixed when the factory was built.
            Currency currency = _offerCurrencyProvider.GetCurrency();

            var exitOfferTextProvider = new ExitOfferTextProvider(currency);
            // The offer is resolved through the exit-offer price provider, so its price comes from
            // that provider rather than from a fixed value.
            IOffer exitOffer = _packOffersFactory.GetPackThroughExitOffer(_exitOfferPriceProvider);
            // The list holds only the exit offer, so the view models are built for one offer.
            var offers = new List<IOffer> { exitOffer };

            var viewModelsFactory = new ExitOfferViewModelsFactory(_keyValidationTextProvider, exitOfferTextProvider, offers);

            var uiService = new ExitOfferSaleUiService(viewModelsFactory, _navigator, _dialogShower);
            // The state machine runs its work through the injected executor. A separate instance
            // per wizard keeps each wizard's state separate.
            var stateMachine = new ExitOfferSaleStateMachine(_executor);

            // The .NET Framework version checker is the shared singleton instance rather than an
            // injected dependency. The payment systems are passed in the same order the
            // constructor received them.
            return new PackThroughExitOfferSellingWizard(_pack, _analytics, _premiumPackLicenseChecker, stateMachine, uiService, _keyActivationStatisticsSender, _payPalPaymentSystem, _fastSpringPaymentSystem, _inAppFastSpringPaymentSystem, _stripePaymentSystem, DotNetFrameworkVersionChecker.Instance, _inAppCompatibilityChecker, _reactivateKeyService, _exitOfferEventsFactory);
        }

        #endregion

        #region Private properties
        
        private readonly IPack _pack;
        private readonly INavigator _navigator;
        private readonly IUnlimitedPriceProvider _exitOfferPriceProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        /// <summary>
        /// Checks keys for the premium pack and is handed to the wizard as its license checker.
        /// </summary>
        private readonly ILicenseChecker _premiumPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _executor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly IPaymentSystem _stripePaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IPackOffersFactory _packOffersFactory;
        private readonly IExitOfferEventsFactory _exitOfferEventsFactory;
        private readonly IAnalytics _analytics;

        #endregion
    }
}
