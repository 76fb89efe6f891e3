/*
 * Sells one fixed offer with no state machine. `Start` opens FastSpring checkout at once, in-app
 * if the environment is compatible and external otherwise, logs the pay selection, and shows the
 * enter-key form. The form reports back through `IAlreadyHaveKeyResultHandler`: each key change is
 * validated, and accepting or reactivating a key activates the pack. Accept, a successful
 * reactivation and cancel all raise `Completed`.
 */
using System;
using Common.DravotoDialogs;
using Common.Models;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;

namespace Monetization.Wizards
{
  public class OneClickToCheckoutSellingWizard : IOneClickToCheckoutSellingWizard, IAlreadyHaveKeyResultHandler
  {
    private readonly IPack _pack;
    /// <summary>
    /// The offer is fixed at construction, so every `Start` pays for the same offer.
    /// </summary>
    private readonly IOffer _offer;
    private readonly IPaymentSystem _fastSpringPaymentSystem;
    private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
    private readonly ICompatibilityChecker _inAppCompatibilityChecker;
    private readonly IAlreadyHaveKeyUiService _alreadyHaveKeyUiService;
    private readonly IAlreadyHaveKeyTextProvider _alreadyHaveKeyTextProvider;
    private readonly ILicenseChecker _licenseChecker;
    private readonly IReactivateKeyService _reactivateKeyService;
    private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
    private readonly INotifyDialogShower _notifyDialogShower;
    private readonly IOfferAnalyticsSender _offerAnalyticsSender;

    public OneClickToCheckoutSellingWizard(IPack pack, IOffer offer,
      IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastSpringPaymentSystem, ICompatibilityChecker inAppCompatibilityChecker,
      IAlreadyHaveKeyUiService alreadyHaveKeyUiService, 
      IAlreadyHaveKeyTextProvider alreadyHaveKeyTextProvider,
      ILicenseChecker licenseChecker, 
      IReactivateKeyService reactivateKeyService,
      IKeyActivationStatisticsSender keyActivationStatisticsSender,
      INotifyDialogShower notifyDialogShower,
      IOfferAnalyticsSender offerAnalyticsSender)
    {
      _pack = pack;
      _offer = offer;
      _fastSpringPaymentSystem = fastSpringPaymentSystem;
      _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
      _inAppCompatibilityChecker = inAppCompatibilityChecker;
      _alreadyHaveKeyUiService = alreadyHaveKeyUiService;
      _alreadyHaveKeyTextProvider = alreadyHaveKeyTextProvider;
      _licenseChecker = licenseChecker;
      _reactivateKeyService = reactivateKeyService;
      _keyActivationStatisticsSender = keyActivationStatisticsSender;
      _notifyDialogShower = notifyDialogShower;
      _offerAnalyticsSender = offerAnalyticsSender;
      // The view model is set up once, with this instance as its handler, so the host's one
      // instance can be started again.
      _alreadyHaveKeyUiService.InitializeViewModel(_alreadyHaveKeyTextProvider, this);
    }

    /// <summary>
    /// Each call creates a new payment id and opens a new checkout before showing the key form.
    /// </summary>
    public void Start() {
      var paymentInfo = new PaymentInfo(Guid.NewGuid(), _offer);
      if (_inAppCompatibilityChecker.IsCompatible())
      {
        _inAppFastSpringPaymentSystem.Pay(paymentInfo);
      }
      else
      {
        _fastSpringPaymentSystem.Pay(paymentInfo);
      }
      // No purchase source exists in this flow, so null is passed for it.
      _offerAnalyticsSender.SendPaySelectedEvent(_offer, "fastspring", null);

      _alreadyHaveKeyUiService.ShowEnterKey();
    }

    /// <summary>
    /// Validation runs directly on every key change; the reactivation service sees the result
    /// before the form does.
    /// </summary>
    public void HandleKeyChanged(string key) {
      var result = _licenseChecker.CheckKey(key, true);
      _reactivateKeyService.HandleKeyValidationResult(result);
      _alreadyHaveKeyUiService.ApplyKeyValidationResult(result);
    }

    /// <summary>
    /// Activates, records the key and closes the form before showing the notify dialog and raising
    /// `Completed`.
    /// </summary>
    public void HandleEnteredKeyAccept(string key) {
      _pack.Activate(key);
      _keyActivationStatisticsSender.SendKeyActivation(key);
      _alreadyHaveKeyUiService.CloseEnterKey();
      _notifyDialogShower.Show();
      OnCompleted();
    }

    public void HandleCancel() {
      OnCompleted();
    }

    /// <summary>
    /// Only a true result from `TryReactivateKey` activates the pack and completes; otherwise the
    /// form stays open and `Completed` is not raised.
    /// </summary>
    public void HandleReactivateKey(string key) {
      if (_reactivateKeyService.TryReactivateKey(key))
      {
        _pack.Activate(key);
        _keyActivationStatisticsSender.SendKeyActivation(key);
        _alreadyHaveKeyUiService.CloseEnterKey();
        OnCompleted();
      }
    }

    public event Action Completed;

    /// <summary>
    /// Protected and virtual, so a subclass can add its own steps on completion.
    /// </summary>
    protected virtual void OnCompleted() {
      Completed?.Invoke();
    }
  }
}
