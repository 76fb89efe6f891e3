/*
 * Builds a new remove-branding selling wizard for each requested purchase form source. Services
 * injected into the factory once are shared by every wizard it creates. Each CreateInstance call
 * makes new text providers, a discount offer with its view-model factory, a pack-sale UI service,
 * and a state machine starting in the Initial state. The wizard binds itself to that UI service in
 * its own constructor, so the returned wizard needs only Start to begin.
 */
using Analytics;
using Common.DravotoDialogs;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Common.Features;
using System.Collections.Generic;


namespace Monetization.Wizards
{
    /// <summary>
    /// Holds only references; all per-wizard objects are created in CreateInstance, so wizards from
    /// one factory share payment systems, analytics and the countdown model but not UI or state.
    /// </summary>
    public class RemoveBrandingPackSellingWizardFactory : IRemoveBrandingPackSellingWizardFactory
    {
        private readonly IPack _removeBrandingPack;
        private readonly INavigator _navigator;
        private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
        private readonly IOfferCurrencyProvider _offerCurrencyProvider;
		private readonly IKeyValidationTextProvider _keyValidationTextProvider;
		private readonly ILicenseChecker _removeBrandingPackLicenseChecker;
		private readonly INotifyDialogShower _packActivationNotifyDialogShower;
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
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;
        /// <summary>
        /// The same countdown model goes to every discount offer view-model factory this factory
        /// builds.
        /// </summary>
        private readonly ICountdownModel _discountOfferCountdownModel;
        private readonly IOfferDesignProvider _offerDesignProvider;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        private readonly IAlreadyHaveKeyWizardFactory _alreadyHaveKeyWizardFactory;




        /// <summary>
        /// Only stores its arguments; nothing is created or checked until CreateInstance runs.
        /// </summary>
        public RemoveBrandingPackSellingWizardFactory(
			IPack removeBrandingPack,
			INavigator navigator,
            ISubscriptionPricesProvider subscriptionPricesProvider,
			IOfferCurrencyProvider offerCurrencyProvider,
            IKeyValidationTextProvider keyValidationTextProvider,
            ILicenseChecker removeBrandingPackLicenseChecker,
            INotifyDialogShower packActivationNotifyDialogShower,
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
            IPaymentParametersBuilder paymentParametersBuilder,
            ICountdownModel discountOfferCountdownModel,
            IOfferDesignProvider offerDesignProvider,
            IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender,
            IAlreadyHaveKeyWizardFactory alreadyHaveKeyWizardFactory)
        {
            _removeBrandingPack = removeBrandingPack;
            _navigator = navigator;
            _subscriptionPricesProvider = subscriptionPricesProvider;
			_offerCurrencyProvider = offerCurrencyProvider;
			_keyValidationTextProvider = keyValidationTextProvider;
			_removeBrandingPackLicenseChecker = removeBrandingPackLicenseChecker;
			_packActivationNotifyDialogShower = packActivationNotifyDialogShower;
            _executor = executor;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _discountOfferCountdownModel = discountOfferCountdownModel;
            _offerDesignProvider = offerDesignProvider;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _alreadyHaveKeyWizardFactory = alreadyHaveKeyWizardFactory;
            _packOffersFactory = packOffersFactory;
            _paymentParametersBuilder = paymentParametersBuilder;
            
        }


        /// <summary>
        /// Assembles the UI service from text, price and design sources, then combines it with a
        /// new state machine inside the wizard.
        /// </summary>
        public IRemoveBrandingPackSellingWizard CreateInstance(RemoveBrandingPackPurchaseFormSource purchaseFormSource)
        {

            // A new text provider factory is made on each call; its form texts feed both the
            // discount factory and the pack view models.
            var textProvidersFactory = new RemoveBrandingPackTextProvidersFactory();
            var packFormsTextProvider = textProvidersFactory.CreatePackFormsTextProvider();
            var packFeaturesTextProvider = textProvidersFactory.CreatePackFeaturesTextProvider();


            
            // Read once, so the discount offer and the currency sign in its text provider come
            // from the same currency.
            var currency = _offerCurrencyProvider.GetCurrency();
            // The subscription price provider must also implement IDiscountPriceProvider, or this
            // cast throws InvalidCastException.
            var discountPriceProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;
            // Regular offers are built from the same price provider that is cast above.
            IEnumerable<IOffer> priceOffers = _packOffersFactory.GetRemoveBrandingPackOffers(_subscriptionPricesProvider);
            // The discount offer is always a Lifetime offer for the RemoveBranding product, priced
            // at the discount price.
            var discountOffer = new Offer(discountPriceProvider.GetDiscountPrice(),
                                    Monetization.Payments.Products.RemoveBranding,
                                    PackType.RemoveBranding,
                                    OfferType.Lifetime,
                                    currency,
                                   null, 0);
            // Takes the discount and the discount price from the same provider, so the text
            // matches the offer; GetDiscountPrice is called again here rather than reused.
            var discountOfferTextProvider = new GiraffeOfferTextProvider(Monetization.Resources.Monetization.CarambaForRemoveBrandingPack,
                                                                        discountPriceProvider.GetDiscount(),
                                                                        discountPriceProvider.GetDiscountPrice(),
                                                                        currency.ToCurrencySign());
            // Combines the discount offer, its texts and the shared countdown model into the
            // factory the pack view models use for the discount form.
            var discountFactory = new DiscountOfferViewModelFactory(discountOffer, discountOfferTextProvider, packFormsTextProvider, _discountOfferCountdownModel);
            // The UI service gets view models built from key-validation, form and feature texts,
            // offer design, the discount factory and the regular offers, and it uses the injected
            // navigator and notify dialog shower.
            var packSaleUiService = new PackSaleUiService(new PackViewModelsFactory(
                                                              _keyValidationTextProvider, 
                                                              packFormsTextProvider, 
                                                              packFeaturesTextProvider, 
                                                              _offerDesignProvider, 
                                                              discountFactory, 
                                                              priceOffers, 
                                                              false),
                                                          _navigator,
												          _packActivationNotifyDialogShower);



            // Each wizard gets its own state machine, starting at Initial and built on the shared
            // executor, together with the UI service made above and the purchase form source
            // passed in.
            return new RemoveBrandingPackSellingWizard(_removeBrandingPack,
                                                       _removeBrandingPackLicenseChecker,
                                                       new RemoveBrandingPackStateMachine(_executor, RemoveBrandingPackSellingState.Initial),
                                                       packSaleUiService,
                                                       _keyActivationStatisticsSender,
                                                       _analytics,
                                                       _payPalPaymentSystem,
                                                       _fastSpringPaymentSystem,
                                                       _inAppFastSpringPaymentSystem,
                                                       _inAppCompatibilityChecker,
                                                       _reactivateKeyService,
                                                       _giraffeDisplayCondition,
                                                       _paymentParametersBuilder,
                                                       purchaseFormSource,
                                                       _offerAnalyticsSender,
                                                       _discountOfferAnalyticsSender);
        }
    }
}
