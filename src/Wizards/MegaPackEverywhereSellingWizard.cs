/*
 * Runs the mega pack sale as a state machine. UI callbacks arrive through the handler interfaces
 * and are turned into `_stateMachine.Fire` triggers. The machine's events run the private handlers
 * here, which show forms, start payments, validate or activate keys and send analytics, and some
 * of them fire a follow-up trigger. `Start` picks the first trigger from whether the pack is
 * already installed. `_wizardSessionId` ties together every wizard-specific analytics event from
 * one instance, and `Completed` is simply relayed from the state machine.
 * `HandleReactivateKeyLink` is the one path that skips the machine and activates the pack
 * directly.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Experiments.Tools;
using Common.Features;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Wizards
{
  /// <summary>
  /// Implements the offer, close and enter-key result interfaces itself, so the view models built
  /// by the UI service call straight back into this instance.
  /// </summary>
  public class MegaPackEverywhereSellingWizard : IMegaPackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy
  {
    /// <summary>
    /// Raised only when the state machine raises its own `Completed`, through the lambda attached
    /// in the constructor.
    /// </summary>
    public event Action Completed;

    /// <summary>
    /// The cast throws `InvalidCastException` if the injected UI service does not also implement
    /// `IPackSaleUiServiceSpy`.
    /// </summary>
    public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy)_packSaleUiService;

    /// <summary>
    /// Created once per wizard and passed to each session-specific analytics event, so all events
    /// from one showing carry the same id.
    /// </summary>
    private readonly Guid _wizardSessionId = Guid.NewGuid();
    private readonly IPack _megaPack;
    private readonly ILicenseChecker _licenseChecker;
    private readonly IMegaPackEverywhereStateMachine _stateMachine;
    private readonly IPackSaleUiService _packSaleUiService;
    private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
    private readonly IAnalytics _analytics;
    /// <summary>
    /// Three payment back ends are injected: PayPal has one, and FastSpring has an in-app and an
    /// external one, chosen per payment by `_inAppCompatibilityChecker`.
    /// </summary>
    private readonly IPaymentSystem _payPalPaymentSystem;
    private readonly IPaymentSystem _fastSpringPaymentSystem;
    private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
    private readonly ICompatibilityChecker _inAppCompatibilityChecker;
    private readonly IReactivateKeyService _reactivateKeyService;
    private readonly IBusinessFeature _giraffeDisplayCondition;
    private readonly IOfferAnalyticsSender _offerAnalyticsSender;
    private readonly IExtendablePaymentParametersBuilder _paymentParametersBuilder;
    private readonly MegaPackPurchaseFormSource _purchaseFormSource;
    private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;

    public MegaPackEverywhereSellingWizard(
      IPack megaPack,
      ILicenseChecker licenseChecker,
      IMegaPackEverywhereStateMachine stateMachine,
      IPackSaleUiService packSaleUiService,
      IKeyActivationStatisticsSender keyActivationStatisticsSender,
      IAnalytics analytics,
      IPaymentSystem payPalPaymentSystem,
      IPaymentSystem fastSpringPaymentSystem,
      IPaymentSystem inAppFastSpringPaymentSystem,
      ICompatibilityChecker inAppCompatibilityChecker,
      IReactivateKeyService reactivateKeyService,
      IBusinessFeature giraffeDisplayCondition,
      IOfferAnalyticsSender offerAnalyticsSender,
      IExtendablePaymentParametersBuilder paymentParametersBuilder,
      MegaPackPurchaseFormSource purchaseFormSource,
      IDiscountOfferAnalyticsSender discountOfferAnalyticsSender
    )
    {
      _megaPack = megaPack;
      _licenseChecker = licenseChecker;
      _stateMachine = stateMachine;
      _packSaleUiService = packSaleUiService;
      _keyActivationStatisticsSender = keyActivationStatisticsSender;
      _analytics = analytics;
      _payPalPaymentSystem = payPalPaymentSystem;
      _fastSpringPaymentSystem = fastSpringPaymentSystem;
      _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
      _inAppCompatibilityChecker = inAppCompatibilityChecker;
      // Passes this instance as both result handlers before any trigger can be fired, so the view
      // models report back here from the first form shown.
      _packSaleUiService.InitializeViewModels(this, this);
      // Each state machine notification is routed to a private handler below; without these
      // subscriptions a trigger would change state but nothing would be shown, paid or logged.
      _stateMachine.OfferShow += ShowOffer;
      _stateMachine.DiscountOfferShow += ShowDiscountOffer;
      _stateMachine.EnterKeyShow += KeyEnter;
      _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
      _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
      _stateMachine.EnterKeyTyping += KeyEnterTyping;
      _stateMachine.EnterKeyAccept += KeyEnterAccept;
      _stateMachine.SuccessDialog += ShowSuccessDialog;
      _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
      // A lambda cannot be unsubscribed, so this relay stays attached for the machine's whole
      // lifetime.
      _stateMachine.Completed += () => Completed?.Invoke();
      _reactivateKeyService = reactivateKeyService;
      _giraffeDisplayCondition = giraffeDisplayCondition;
      _offerAnalyticsSender = offerAnalyticsSender;
      _paymentParametersBuilder = paymentParametersBuilder;
      _purchaseFormSource = purchaseFormSource;
      _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
    }

    /// <summary>
    /// The wizard keeps no state of its own; this simply exposes the machine's current state.
    /// </summary>
    public MegaPackEverywhereSellingState State => _stateMachine.CurrentState;

    private void EnterKeyInstalled(object sender, KeyChangedEventArgs e) {
      _packSaleUiService.ShowEnterKeyInstalled(e.Key);
    }

    private void ShowSuccessDialog(object sender, EventArgs e) {
      _packSaleUiService.ShowSuccessDialog();
    }


    #region Enter Key

    /// <summary>
    /// Activates the key before sending statistics and firing `SuccessDialogShow`, so the success
    /// path only runs once the pack has the key. The `?.` lets the statistics sender be null.
    /// </summary>
    private void KeyEnterAccept(object sender, KeyChangedEventArgs e) {
      _megaPack.Activate(e.Key);
      _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
      _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.SuccessDialogShow);
      _packSaleUiService.CloseEnterKey();
    }

    /// <summary>
    /// `CheckKey` runs inside the UI service's disabled-input context. `result` is filled by the
    /// closure, so it is only set if the delegate runs before `ExecuteInDisabledKeyEnterContext`
    /// returns; otherwise null is passed on.
    /// </summary>
    private void KeyEnterTyping(object sender, KeyChangedEventArgs e) {
      KeyValidationResult result = null;
      _packSaleUiService.ExecuteInDisabledKeyEnterContext(() => {
        result = _licenseChecker.CheckKey(e.Key, true);
      });
      // The reactivation service sees the validation result before the form does.
      _reactivateKeyService.HandleKeyValidationResult(result);
      _packSaleUiService.ApplyKeyValidationResult(result);
    }

    #endregion

    #region PayPal

    /// <summary>
    /// Each click gets a new payment id, so two clicks make two separate `PaymentInfo` objects for
    /// the same offer. The payment is started before analytics, and `UrlOpened` is fired last.
    /// </summary>
    private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs) { 
      var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
      _payPalPaymentSystem.Pay(paymentInfo);
      SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);
      _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.UrlOpened);
    }

    #endregion

    #region Fastspring

    private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs) {
      var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);                                            
      // A compatible environment pays through the in-app FastSpring system; otherwise the external
      // FastSpring system is used.
      if (_inAppCompatibilityChecker.IsCompatible())
      {
        _inAppFastSpringPaymentSystem.Pay(paymentInfo);
      }
      else
      {
        _fastSpringPaymentSystem.Pay(paymentInfo);
      }
      SendAnalyticsOnFastspringButtonClicked(offerAcceptedEventArgs);
      _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.UrlOpened);
    }

    #endregion

    #region Enter key

    
    private void KeyEnter(object sender, EventArgs e) {
      _packSaleUiService.ShowEnterKey();
    }

    #endregion

    #region Offer
    
    /// <summary>
    /// Sets the purchase-source parameter before the offer becomes visible, so it is already in the
    /// payment parameters builder when a payment button can be pressed.
    /// </summary>
    private void ShowOffer(object sender, EventArgs e) {
      SetAdditionalParameterToPaymentAnalyticsData();
      // The pack name is the enum member's name, `MegaPackEveryWhere`.
      SendShowOfferEvent(PackType.MegaPackEveryWhere.ToString());
      _packSaleUiService.ShowOffer();
    }
    

    /// <summary>
    /// When `_giraffeDisplayCondition` does not apply, nothing is shown or logged; the wizard fires
    /// `CloseClicked` as if the user had closed the form.
    /// </summary>
    private void ShowDiscountOffer(object sender, EventArgs e) {
      if (_giraffeDisplayCondition.IsApplicable())
      {
        SendShowDiscountOfferEvent(PackType.MegaPackEveryWhere.ToString());
        _packSaleUiService.ShowDiscountOffer();
      }
      else
      {
        HandleClose();
      }
    }
    #endregion


    #region Handlers

    /// <summary>
    /// Both this public method and the explicit `ICloseHandler` version fire `CloseClicked`; this
    /// one is also reached from `ShowDiscountOffer`.
    /// </summary>
    public void HandleClose() {
      _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.CloseClicked);
    }

    #endregion

    #region Interface

    /// <summary>
    /// An installed pack goes straight to the installed-key form with its current license key;
    /// otherwise the sale begins with the offer.
    /// </summary>
    public void Start() {
      if (_megaPack.IsInstalled)
      {
        _stateMachine.Fire(
          MegaPackEverywhereStateMachineTrigger.EnterKeyInstalledShow,
          _megaPack.GetLicense().Key
        );
      }
      else
      {
        _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.OfferShow);
      }
    }

    #endregion

    /// <summary>
    /// These explicit implementations are reachable only through the interfaces, which is how the
    /// view models registered in the constructor call them. Each one only fires a trigger, with the
    /// offer or key as its argument where there is one.
    /// </summary>
    void IOfferResultHandler.HandleAlreadyHaveKey() {
      _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.OfferAlreadyHaveKeyClicked);
    }

    void IOfferResultHandler.HandlePayWithPayPal(IOffer offer) {
      _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.OfferPayPalButtonClicked, offer);
    }

    void IOfferResultHandler.HandlePayWithFastSpring(IOffer offer) {
      _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.OfferFastSpringButtonClicked, offer);
    }

    void ICloseHandler.HandleClose() {
      _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.CloseClicked);
    }

    /// <summary>
    /// Fires `EnterKeyTyping` on every key change reported by the form.
    /// </summary>
    void IEnterKeyResultHandler.HandleKeyChanged(string key) {
      _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping, key);
    }

    void IEnterKeyResultHandler.HandleEnteredKeyAccept(string key) {
      _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.EnterKeyAccept, key);
    }

    void IEnterKeyResultHandler.HandleGetKeyLink() {
      _stateMachine.Fire(MegaPackEverywhereStateMachineTrigger.EnterKeyGetKey);
    }

    #region Reactivate key

    /// <summary>
    /// Works outside the state machine: the pack is activated and the form closed only when
    /// `TryReactivateKey` returns true. No trigger is fired and no success dialog is shown.
    /// </summary>
    public void HandleReactivateKeyLink(string key) {
      if (_reactivateKeyService.TryReactivateKey(key))
      {
        _megaPack.Activate(key);
        _keyActivationStatisticsSender?.SendKeyActivation(key);
        _packSaleUiService.CloseEnterKey();
      }
    }

    #endregion

    /// <summary>
    /// Always throws `NotSupportedException`.
    /// </summary>
    public void HandleGetFreeKeyLink(string key) {
      throw new NotSupportedException();
    }

    #region Analytics

    /// <summary>
    /// Sends three events: a generic pack-offer event, then a wizard event chosen by
    /// `_purchaseFormSource` (menu, ads, or the plain one for any other value), then the offer
    /// sender's event. `packName` is used only by the last of these.
    /// </summary>
    private void SendShowOfferEvent(string packName) {
      _analytics.HandleEvent(new ShowPackOfferEvent("Mega Pack"));
      IEvent eventToSend;
      switch (_purchaseFormSource)
      {
        case MegaPackPurchaseFormSource.FromMenu:
          eventToSend = new MegaPackShowWizardFromMenuEvent(_wizardSessionId);
          break;
        case MegaPackPurchaseFormSource.FromAds:
          eventToSend = new MegaPackShowWizardFromAdsEvent(_wizardSessionId);
          break;
        default:
          eventToSend = new MegaPackShowWizardEvent(_wizardSessionId);
          break;
      }
      _analytics.HandleEvent(eventToSend);
      _offerAnalyticsSender.SendShowOfferEvent(packName, _purchaseFormSource.ToAnalyticsString());
    }

    /// <summary>
    /// The discount offer sends a generic show event, a session event and the discount sender's
    /// event, with no split by purchase source.
    /// </summary>
    private void SendShowDiscountOfferEvent(string packName)
    {
      _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Mega Pack"));
      _analytics.HandleEvent(new GiraffeGoldPackShowFormEvent(_wizardSessionId));
      _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName);

    }

    /// <summary>
    /// Only `OneYear` and `Lifetime` offers get a session-specific click event; every offer type
    /// gets the generic `ClickPaymentButtonEvent` and the pay-selected event.
    /// </summary>
    private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs) {
      switch (offerAcceptedEventArgs.Offer.Type)
      {
        case OfferType.OneYear:
          _analytics.HandleEvent(new MegaPackPayPalOneYearClickEvent(_wizardSessionId));
          break;
        case OfferType.Lifetime:
          _analytics.HandleEvent(new MegaPackPayPalUnlimitedClickEvent(_wizardSessionId));
          break;
      }
      _analytics.HandleEvent(new ClickPaymentButtonEvent("Mega Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString()));
      _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer,
        "paypal", _purchaseFormSource.ToAnalyticsString());
    }

    /// <summary>
    /// Mirrors the PayPal analytics with FastSpring event types, "FS" and "fastspring".
    /// </summary>
    private void SendAnalyticsOnFastspringButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs) {
      switch (offerAcceptedEventArgs.Offer.Type)
      {
        case OfferType.OneYear:
          _analytics.HandleEvent(new MegaPackFastSpringOneYearClickEvent(_wizardSessionId));
          break;
        case OfferType.Lifetime:
          _analytics.HandleEvent(new MegaPackFastSpringUnlimitedClickEvent(_wizardSessionId));
          break;
      }
      _analytics.HandleEvent(new ClickPaymentButtonEvent("Mega Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString()));
      _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer,
        "fastspring", _purchaseFormSource.ToAnalyticsString());
    }

    /// <summary>
    /// Stores the purchase source under `fvc_mega_pack_from` in the shared payment parameters
    /// builder.
    /// </summary>
    private void SetAdditionalParameterToPaymentAnalyticsData()
    {
      _paymentParametersBuilder.SetAdditionalParameter("fvc_mega_pack_from", _purchaseFormSource.ToAnalyticsString());
    }
    #endregion
  }
}
