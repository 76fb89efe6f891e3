/*
 * Builds a fresh, fully wired sale wizard for each request. CreateInstance reads the current
 * currency, offers and discount values, and lets the subclass turn the discount price into an
 * offer. It then layers a text provider, a discount view model factory, a pack view model factory
 * and a UI service. Finally it creates the wizard with a new state machine in the Initial state.
 * Dependencies given to the constructor are shared by every wizard this factory creates, while the
 * UI service and state machine belong to one wizard.
 */
using Common.Features;
using Common.DravotoDialogs;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Resources;
using Monetization.Services;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.ViewModels;
using System.Collections.Generic;
using Analytics;
using Monetization.Packs.Downloader;
using MonetizationResource = Monetization.Resources.Monetization;

namespace Monetization.Wizards.Downloader
{
    /// <summary>
    /// Subclasses supply the discount offer and may replace GiraffeOfferTitle; everything else
    /// about building a wizard lives here.
    /// </summary>
    public abstract class PremiumPackSellingWizardFactoryBase : IPremiumPackSellingWizardFactory
    {
        private readonly IPack _pack;
        private readonly INavigator _navigator;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
        private readonly IKeyValidationTextProvider _keyValidationTextProvider;
        private readonly ILicenseChecker _packLicenseChecker;
        private readonly INotifyDialogShower _dialogShower;
        private readonly IExecutor _executor;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPackFormsTextProvider _packFormTextProvider;
        private readonly IPackFeaturesTextProvider _packFeaturesTextProvider;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBusinessFeature _giraffeForPremiumPackDisplayCondition;
        private readonly IGift _unlimitedDownloadsGift;
        private readonly IAnalytics _analytics;
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;
        private readonly IFvdPackOffersFactory _packOffersFactory;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IDiscountPriceProvider _discountPriceProvider;
        private readonly ICountdownModel _discountOfferCountdownModel;
        private readonly PackType _packType;

        /// <summary>
        /// Supplies the discount offer for each new wizard. It is called from CreateInstance, not
        /// from the constructor, so subclass state is already set.
        /// </summary>
        protected abstract IOffer CreateDiscountOffer(double discountPrice, Currency currency);
        /// <summary>
        /// Read on each CreateInstance call, so a subclass can replace the default in its
        /// constructor.
        /// </summary>
        protected string GiraffeOfferTitle { get; set; } = MonetizationResource.CarambaForPremiumPack;
        
        /// <summary>
        /// Only stores the dependencies; nothing is read from the providers until CreateInstance
        /// runs.
        /// </summary>
        protected PremiumPackSellingWizardFactoryBase(
            IPack pack,
            INavigator navigator,
            IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider,
            ILicenseChecker packLicenseChecker,
            INotifyDialogShower dialogShower,
            IExecutor executor,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IPackFormsTextProvider packFormTextProvider,
            IPackFeaturesTextProvider packFeaturesTextProvider,
            IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition,
            IGift unlimitedDownloadsGift,
            IAnalytics analytics,
            IPaymentParametersBuilder paymentParametersBuilder,
            IFvdPackOffersFactory packOffersFactory,
            ISubscriptionPricesProvider subscriptionPricesProvider,
            IDiscountPriceProvider discountPriceProvider,
            ICountdownModel discountOfferCountdownModel,
            PackType packType
            )
        {
            _pack = pack;
            _navigator = navigator;
            _offerCurrencyProvider = offerCurrencyProvider;
            _keyValidationTextProvider = keyValidationTextProvider;
            _packLicenseChecker = packLicenseChecker;
            _dialogShower = dialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _packFormTextProvider = packFormTextProvider;
            _packFeaturesTextProvider = packFeaturesTextProvider;
            _reactivateKeyService = reactivateKeyService;
            _giraffeForPremiumPackDisplayCondition = giraffeDisplayCondition;
            _unlimitedDownloadsGift = unlimitedDownloadsGift;
	        _analytics = analytics;
	        _paymentParametersBuilder = paymentParametersBuilder;
	        _packOffersFactory = packOffersFactory;
	        _subscriptionPricesProvider = subscriptionPricesProvider;
	        _discountPriceProvider = discountPriceProvider;
	        _discountOfferCountdownModel = discountOfferCountdownModel;
	        _packType = packType;
        }

        public IPremiumPackSellingWizard CreateInstance(
	        FvdPremiumPackPurchaseFormSource purchaseFormSource)
        {
	        // Currency, offers and discount values are fetched on every call, so each new wizard
	        // reflects the current prices.
	        var currency = _offerCurrencyProvider.GetCurrency();
	        IEnumerable<IOffer> offers = 
                      _packOffersFactory.GetPremiumPackOffers(_subscriptionPricesProvider);

	        double discountPrice = _discountPriceProvider.GetDiscountPrice();
	        // The discount amount goes into the offer text only, while the discount price goes
	        // into both the offer and the text.
	        int discount = _discountPriceProvider.GetDiscount();

	        var discountOffer = CreateDiscountOffer(discountPrice, currency);
	        // The currency appears as its sign next to the discount price in the offer text.
	        var giraffeOfferTextProvider = new GiraffeOfferTextProvider(
		        GiraffeOfferTitle,
		        discount,
		        discountPrice,
		        currency.ToCurrencySign()
	        );

	        var giraffeOfferViewModelFactory = new DiscountOfferViewModelFactory(
		        discountOffer,
		        giraffeOfferTextProvider,
		        _packFormTextProvider,
                _discountOfferCountdownModel
	        );

            // The pack view model factory receives the regular offers together with the discount
            // view model factory and the default offer design.
            var viewModelsFactory = new PackViewModelsFactory(
                _keyValidationTextProvider,
                _packFormTextProvider,
                _packFeaturesTextProvider,
                new DefaultOfferDesignProvider(),
		        giraffeOfferViewModelFactory,
                offers,
                false
            );

            var packSaleUiService = new PackSaleUiService(
                viewModelsFactory,
                _navigator,
                _dialogShower
            );

            // A new state machine starting at Initial gives each wizard its own flow state. The
            // display condition passed on here decides at run time whether the discount offer is
            // shown.
            return new PremiumPackSellingWizard(
                _pack,
                _packLicenseChecker,
                new PremiumPackStateMachine(_executor, PremiumPackSellingState.Initial),
                packSaleUiService,
                _keyActivationStatisticsSender,
                _payPalPaymentSystem,
                _fastSpringPaymentSystem,
                _reactivateKeyService,
	            _giraffeForPremiumPackDisplayCondition,
                _unlimitedDownloadsGift,
	            _analytics,
	            _paymentParametersBuilder,
	            _packType,
	            purchaseFormSource
            );
        }

    }
}
