/*
 * Builds a new mega pack selling wizard on each request. Long-lived services are injected once and
 * shared by every wizard it creates. The per-wizard objects are made fresh on each
 * `CreateInstance` call: text providers, the offer list, a discounted lifetime offer with its
 * texts, the view model factory, the UI service and a state machine starting in `Initial`. Because
 * of this, two wizards never share UI state or a state machine position. They do share payment
 * systems, analytics and the discount countdown model.
 */
using Analytics;
using Common.Experiments.Tools;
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

namespace Monetization.Wizards
{
  public class MegaPackEverywhereSellingWizardFactory : IMegaPackSellingWizardFactory
  {

    private readonly IPack _megaPack;
    private readonly INavigator _navigator;
    private readonly ISubscriptionPricesProvider _subscriptionPricesProvider;
    private readonly IOfferCurrencyProvider _offerCurrencyProvider;
    private readonly IKeyValidationTextProvider _keyValidationTextProvider;
    private readonly ILicenseChecker _megaPackLicenseChecker;
    private readonly INotifyDialogShower _dialogShower;
    private readonly IExecutor _asyncExecutor;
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
    /// This one countdown model goes into every discount offer view model factory this factory
    /// creates.
    /// </summary>
    private readonly ICountdownModel _discountOfferCountdownModel;
    private readonly IOfferDesignProvider _offerDesignProvider;
    private readonly IOfferAnalyticsSender _offerAnalyticsSender;
    private readonly IExtendablePaymentParametersBuilder _paymentsParametersBuilder;
    private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;


    /// <summary>
    /// Only stores its dependencies. The requirement that `subscriptionPricesProvider` also
    /// implement `IDiscountPriceProvider` is checked only when `CreateInstance` runs.
    /// </summary>
    public MegaPackEverywhereSellingWizardFactory(
      IPack megaPack,
      INavigator navigator,
      ISubscriptionPricesProvider subscriptionPricesProvider,
      IOfferCurrencyProvider offerCurrencyProvider,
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
      IBusinessFeature giraffeDisplayCondition,
      IPackOffersFactory packOffersFactory,
      ICountdownModel discountOfferCountdownModel,
      IOfferDesignProvider offerDesignProvider,
      IOfferAnalyticsSender offerAnalyticsSender,
      IExtendablePaymentParametersBuilder paymentsParametersBuilder,
      IDiscountOfferAnalyticsSender discountOfferAnalyticsSender
    )
    {
      _megaPack = megaPack;
      _navigator = navigator;
      _subscriptionPricesProvider = subscriptionPricesProvider;
      _offerCurrencyProvider = offerCurrencyProvider;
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
      _giraffeDisplayCondition = giraffeDisplayCondition;
      _packOffersFactory = packOffersFactory;
      _discountOfferCountdownModel = discountOfferCountdownModel;
      _offerDesignProvider = offerDesignProvider;
      _offerAnalyticsSender = offerAnalyticsSender;
      _paymentsParametersBuilder = paymentsParametersBuilder;
      _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
    }

    /// <summary>
    /// The purchase source is the only per-call input; it is passed to the wizard, which uses it in
    /// analytics and the payment parameters.
    /// </summary>
    public IMegaPackSellingWizard CreateInstance(MegaPackPurchaseFormSource purchaseFormSource) {
      var textProvidersFactory = new MegaPackEverywhereTextProvidersFactory();
      var packFormsTextProvider = textProvidersFactory.CreatePackFormsTextProvider();
      var packFeaturesTextProvider = textProvidersFactory.CreatePackFeaturesTextProvider();
      // Currency is read once per call and used for both the discounted offer and its currency
      // sign, so the two stay consistent within one wizard.
      Currency currency = _offerCurrencyProvider.GetCurrency();
      // The regular offers are built from the subscription prices provider at call time, so each
      // wizard gets the current prices.
      var offers = _packOffersFactory.GetMegaPackEverywhereOffers(_subscriptionPricesProvider);
      // Throws `InvalidCastException` if the prices provider does not implement
      // `IDiscountPriceProvider`.
      var discountPriceProvider = (IDiscountPriceProvider)_subscriptionPricesProvider;
      // The discount offer is a lifetime offer for the `MegaPackEveryWhere` pack, priced at the
      // discount price in the currency read above.
      var giraffeOffer = new Offer(discountPriceProvider.GetDiscountPrice(), Products.SimpleVideoEditor, PackType.MegaPackEveryWhere, OfferType.Lifetime, currency);
      // The text provider gets the discount, the discounted price and the currency sign, so the
      // displayed texts match the offer built on the previous line.
      var giraffeOfferTextProvider = new GiraffeOfferTextProvider(Resources.Monetization.CarambaForMegaPackEverywhere,
        discountPriceProvider.GetDiscount(), discountPriceProvider.GetDiscountPrice(), currency.ToCurrencySign());
      var discountOfferViewModelFactory = new DiscountOfferViewModelFactory(giraffeOffer, giraffeOfferTextProvider, packFormsTextProvider, _discountOfferCountdownModel);
      // A new UI service per wizard holds that wizard's view models, built from the shared text
      // and design providers and this call's offer lists.
      var packSaleUiService = new PackSaleUiService(new PackViewModelsFactory(_keyValidationTextProvider, packFormsTextProvider,
        packFeaturesTextProvider, _offerDesignProvider, discountOfferViewModelFactory, offers, false), _navigator, _dialogShower);

      return new MegaPackEverywhereSellingWizard(
        _megaPack,
        _megaPackLicenseChecker,
        new MegaPackEverywhereStateMachine(_asyncExecutor, MegaPackEverywhereSellingState.Initial),
        packSaleUiService,
        _keyActivationStatisticsSender,
        _analytics,
        _payPalPaymentSystem,
        _fastSpringPaymentSystem,
        _inAppFastSpringPaymentSystem,
        _inAppCompatibilityChecker,
        _reactivateKeyService,
        _giraffeDisplayCondition,
        _offerAnalyticsSender,
        _paymentsParametersBuilder,
        purchaseFormSource,
        _discountOfferAnalyticsSender

      );
    }
  }
}
