/*
 * Builds the exit-offer selling wizard for one pack, offering a single unlimited-license product.
 * The constructor only stores dependencies. Each CreateInstance call reads the current unlimited
 * price and offer currency, puts one Offer in a list, and wraps that list in King-level view
 * models and an ExitOfferSaleUiService. It then passes these, a new ExitOfferSaleStateMachine and
 * the stored services into a new PackThroughExitOfferSellingWizard. Two wizards from the same
 * factory share the injected services but not their state machine or UI service.
 */
using System.Collections.Generic;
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
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.KingLevel;

namespace Monetization.Wizards
{
    /// <summary>
    /// Produces an independent wizard on every CreateInstance call; nothing built there is cached
    /// on the factory.
    /// </summary>
    public class FvdPackThroughExitOfferSellingWizardFactory : IPackThroughExitOfferSellingWizardFactory
    {
        private readonly IPack _pack;
        private readonly Products _product;
        private readonly IAnalytics _analytics;
        private readonly INavigator _navigator;
        private readonly IUnlimitedPriceProvider _unlimitedPriceProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _premiumPackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _executor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IExitOfferEventsFactory _exitOfferEventsFactory;

        public FvdPackThroughExitOfferSellingWizardFactory(IPack pack,
            Products product,
            IAnalytics analytics,
            INavigator navigator,
            IUnlimitedPriceProvider unlimitedPriceProvider,
            IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider,
            ILicenseChecker premiumPackLicenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor executor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IReactivateKeyService reactivateKeyService,
            IExitOfferEventsFactory exitOfferEventsFactory)
        {
            _pack = pack;
            _product = product;
            _analytics = analytics;
            _navigator = navigator;
            _unlimitedPriceProvider = unlimitedPriceProvider;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _premiumPackLicenseChecker = premiumPackLicenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _exitOfferEventsFactory = exitOfferEventsFactory;
        }

        public IPackThroughExitOfferSellingWizard CreateInstance()
        {
            // Price and currency are read on each call, so a wizard created later reflects
            // whatever the providers return at that moment.
            var currency = _offerCurrencyProvider.GetCurrency();
            // The offer is always of type Unlimited for the injected product, so the wizard's
            // PayPal and FastSpring handlers only ever receive this one offer.
            var offer = new Offer(_unlimitedPriceProvider.GetUnlimitedPrice(), _product, PackType.Product, OfferType.Unlimited, currency, null, 0d);
            // A list holding exactly one offer, so the offer screen built from it has a single
            // choice.
            var offers = new List<IOffer> { offer };

            var textProvider = new KingLevelFormsTextProvider();
            // The UI service and its view models are built fresh for each wizard; the wizard later
            // registers itself with them as the result and close handler.
            var packSaleUiService = new ExitOfferSaleUiService(new KingLevelExitOfferSaleViewModelsFactory(_keyValidationTextProvider, textProvider, offers, false), _navigator, _dialogShower);

            // The two nulls fill the in-app FastSpring and Stripe payment slots, and the in-app
            // compatibility slot gets AlwaysNotCompatibleCompatibilityChecker. In the wizard, the
            // Stripe branch uses a null-conditional call, so with this factory that branch pays
            // nothing but still fires UrlOpened.
            return new PackThroughExitOfferSellingWizard(_pack,
                _analytics,
                _premiumPackLicenseChecker,
                new ExitOfferSaleStateMachine(_executor),
                packSaleUiService,
                _keyActivationStatisticsSender,
                _payPalPaymentSystem,
                _fastSpringPaymentSystem,
                null,
                null,
                DotNetFrameworkVersionChecker.Instance,
                new AlwaysNotCompatibleCompatibilityChecker(),
                _reactivateKeyService,
                _exitOfferEventsFactory);
        }
    }
}
