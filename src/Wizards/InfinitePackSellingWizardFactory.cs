/*
 * Builds InfinitePackSellingWizard instances for a two-offer sale: a one-year offer and an
 * unlimited offer, each priced by the injected two-price provider. CreateInstance creates the text
 * providers, offers, view-model factory, state machine and UI service for each new wizard, while
 * the pack, license checker, payment systems, statistics sender and analytics are shared across
 * all wizards from this factory.
 */
using Analytics;
using Common.DravotoDialogs;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.DesignProviders;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Wizards
{
    public class InfinitePackSellingWizardFactory : IInfinitePackSellingWizardFactory
    {
        /// <summary>
        /// The two IPaymentSystem parameters are told apart only by position (PayPal first, then
        /// FastSpring), matching the wizard's constructor.
        /// </summary>
        public InfinitePackSellingWizardFactory(IPack infinitePack, INavigator navigator, IPackTwoPricesProvider packTwoPricesProvider, IKeyValidationTextProvider keyValidationTextProvider, ILicenseChecker infinitePackLicenseChecker, INotifyDialogShower dialogShower, IExecutor asyncExecutor, IKeyActivationStatisticsSender keyActivationStatisticsSender, IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem, IAnalytics analytic)
        {
            _infinitePack = infinitePack;
            _navigator = navigator;
            _packTwoPricesProvider = packTwoPricesProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _infinitePackLicenseChecker = infinitePackLicenseChecker;
            _dialogShower = dialogShower;
            _asyncExecutor = asyncExecutor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _analytic = analytic;
        }

        #region InfinitePackSellingWizardFactory

        /// <summary>
        /// Prices are read at each call, so a new wizard reflects the provider's current one-year
        /// and unlimited prices.
        /// </summary>
        public IInfinitePackSellingWizard CreateInstance()
        {
            var formsTextProvider = new InfinitePackFormsTextProvider();
            var featuresTextProvider = new InfinitePackFeaturesTextProvider();

            // The year offer uses Products.Toolbar and the unlimited offer uses
            // Products.PremiumPack. Both use PackType.Infinite. The wizard's payment handlers log
            // the Unlimited type as the unlimited click and any other type as the one-year click.
            var yearOffer = new Offer(_packTwoPricesProvider.GetOneYearPrice(), Products.Toolbar, PackType.Infinite, OfferType.Year);
            var unlimitedOffer = new Offer(_packTwoPricesProvider.GetUnlimitedPrice(), Products.PremiumPack, PackType.Infinite, OfferType.Unlimited);

            // Uses the default offer design and the stub discount factory. The offers are passed
            // in year-then-unlimited order.
            var viewModelsFactory = new PackViewModelsFactory(_keyValidationTextProvider, formsTextProvider, featuresTextProvider, new DefaultOfferDesignProvider(), DiscountOfferViewModelFactory.GetStub(), new[] { yearOffer, unlimitedOffer });
            // Each wizard gets its own state machine starting in the Initial state and running on
            // the shared executor.
            var stateMachine = new InfinitePackStateMachine(_asyncExecutor, InfinitePackStateMachine.State.Initial);
            var uiService = new PackSaleUiService(viewModelsFactory, _navigator, _dialogShower);
            // The license checker passed here is the infinite-pack checker, which the wizard uses
            // both to validate typed keys and to build the license it activates.
            return new InfinitePackSellingWizard(_infinitePack, _infinitePackLicenseChecker, stateMachine, uiService, _keyActivationStatisticsSender, _payPalPaymentSystem, _fastSpringPaymentSystem, _analytic);
        }

        #endregion

        #region PrivateProperties

        private readonly IPack _infinitePack;
        private readonly INavigator _navigator;
        private readonly IPackTwoPricesProvider _packTwoPricesProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _infinitePackLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _asyncExecutor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IAnalytics _analytic;

        #endregion
    }
}
