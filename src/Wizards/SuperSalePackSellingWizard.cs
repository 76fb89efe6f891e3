/*
 * Runs one Super Sale Pack sales session by pairing a state machine with a UI service. UI
 * callbacks arrive through the public Handle methods and become state machine triggers. The
 * machine's events come back to the private handlers, which show views, start payments, validate
 * or activate keys and send analytics. The constructor hands this object to the UI service and
 * subscribes the handlers but fires nothing, so Start must be called afterwards to open the first
 * screen. Key reactivation is the one UI action handled directly instead of through the machine.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Models;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.SuperSale;
using Monetization.Services;

namespace Monetization.Wizards
{
    /// <summary>
    /// Implements the offer, close and enter-key result handler interfaces so the UI service can
    /// call back into this instance, and the spy interface so its state and UI service can be
    /// inspected.
    /// </summary>
    public class SuperSalePackSellingWizard : ISuperSalePackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, ISuperSalePackSellingWizardSpy
    {
        /// <summary>
        /// Created once per wizard, so every show-offer event sent by one instance carries the same
        /// id, and each new instance from the factory gets a new one.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();
        private readonly ISuperSalePackStateMachine _superSalePackStateMachine;
        private readonly IPack _superSalePack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly ISuperSalePackUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;

        /// <summary>
        /// Raised from the state machine's own Completed event; the null-conditional call means
        /// nothing happens when no one has subscribed.
        /// </summary>
        public event Action Completed;

        public SuperSalePackSellingWizard(
            IPack superSalePack,
            ILicenseChecker licenseChecker,
            ISuperSalePackStateMachine superSalePackStateMachine,
            ISuperSalePackUiService packSaleUiService,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem,
            IReactivateKeyService reactivateKeyService,
            ICompatibilityChecker inAppCompatibilityChecker,
            IOfferAnalyticsSender offerAnalyticsSender)
        {
            _superSalePackStateMachine = superSalePackStateMachine;
            _superSalePack = superSalePack;
            _licenseChecker = licenseChecker;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            // Passes this instance for both handler parameters, so callbacks from the views reach
            // the Handle methods below.
            _packSaleUiService.InitializeViewModels(this, this);
            // Each state machine event is wired to one private handler; the machine decides when
            // views appear and payments start, and this class only reacts to those events.
            _superSalePackStateMachine.OfferShow += ShowOffer;
            _superSalePackStateMachine.EnterKeyShow += KeyEnter;
            _superSalePackStateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _superSalePackStateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _superSalePackStateMachine.EnterKeyTyping += KeyEnterTyping;
            _superSalePackStateMachine.EnterKeyAccept += KeyEnterAccept;
            _superSalePackStateMachine.SuccessDialog += ShowSuccessDialog;
            _superSalePackStateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // The lambda reads Completed at the moment it fires, so subscribers added to this
            // wizard after construction are still reached.
            _superSalePackStateMachine.Completed += () => Completed?.Invoke();
            _reactivateKeyService = reactivateKeyService;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _offerAnalyticsSender = offerAnalyticsSender;
        }

        /// <summary>
        /// Read from the state machine on each access; the wizard keeps no copy of the state.
        /// </summary>
        public SuperSalePackSellingState State => _superSalePackStateMachine.CurrentState;
        /// <summary>
        /// Cast on each access; if the UI service does not implement the spy interface, this throws
        /// InvalidCastException.
        /// </summary>
        public ISuperSalePackUiServiceSpy PackSaleUiService => (ISuperSalePackUiServiceSpy)_packSaleUiService;

        /// <summary>
        /// These Handle methods only turn UI actions into triggers, passing the offer or typed key
        /// as the trigger argument; what follows is up to the machine and its current state.
        /// </summary>
        public void HandleClose()
        {
            _superSalePackStateMachine.Fire(SuperSalePackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _superSalePackStateMachine.Fire(SuperSalePackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            _superSalePackStateMachine.Fire(SuperSalePackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithFastSpring(IOffer offer)
        {
            _superSalePackStateMachine.Fire(SuperSalePackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _superSalePackStateMachine.Fire(SuperSalePackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _superSalePackStateMachine.Fire(SuperSalePackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _superSalePackStateMachine.Fire(SuperSalePackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Bypasses the state machine. A successful reactivation activates the pack with the key,
        /// reports it if a statistics sender exists and closes key entry. Unlike KeyEnterAccept, it
        /// fires no success trigger, and a failed reactivation changes nothing here.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _superSalePack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            _superSalePackStateMachine.Fire(SuperSalePackStateMachineTrigger.EnterKeyGetFreeKey, key);
        }

        /// <summary>
        /// Chooses the first screen: an installed pack goes straight to the installed-key view with
        /// its current license key; otherwise the offer is shown.
        /// </summary>
        public void Start()
        {
            if (_superSalePack.IsInstalled)
            {
                _superSalePackStateMachine.Fire(SuperSalePackStateMachineTrigger.EnterKeyInstalledShow,
                    _superSalePack.GetLicense().Key);
            }
            else
            {
                _superSalePackStateMachine.Fire(SuperSalePackStateMachineTrigger.OfferShow);
            }
        }

        /// <summary>
        /// Each payment gets a fresh Guid, so two clicks on the same offer produce two distinct
        /// PaymentInfo values. The PayPal payment starts before analytics are sent, and UrlOpened
        /// is fired last to move the machine on.
        /// </summary>
        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);

            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);

            _superSalePackStateMachine.Fire(SuperSalePackStateMachineTrigger.UrlOpened);
        }

        /// <summary>
        /// Sends analytics before paying, then uses the in-app FastSpring system when the
        /// compatibility check passes and the regular FastSpring system otherwise; both branches
        /// end with UrlOpened.
        /// </summary>
        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            SendAnalyticsOnFastspringButtonClicked(offerAcceptedEventArgs);

            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }

            _superSalePackStateMachine.Fire(SuperSalePackStateMachineTrigger.UrlOpened);
        }

        /// <summary>
        /// Validates the key on each change while key entry is held disabled by the UI service,
        /// then gives the same result to the reactivate service and to the view.
        /// </summary>
        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            // Assigned inside the lambda and read after the call returns, so this relies on the
            // action running before ExecuteInDisabledKeyEnterContext returns; otherwise null is
            // passed on below.
            Common.Tools.KeyValidationResult keyValidationResult = null;
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() => 
                keyValidationResult = _licenseChecker.CheckKey(e.Key, true));

            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        /// <summary>
        /// Activates the pack with the accepted key, reports it if a statistics sender was
        /// supplied, fires SuccessDialogShow and then closes the key entry view.
        /// </summary>
        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            _superSalePack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _superSalePackStateMachine.Fire(SuperSalePackStateMachineTrigger.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        private void ShowSuccessDialog(object sender, EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }

        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _packSaleUiService.ShowEnterKey();
        }

        /// <summary>
        /// Analytics go out before the offer view is shown, once per OfferShow event from the
        /// machine.
        /// </summary>
        private void ShowOffer(object sender, EventArgs e)
        {
            SendShowOfferEvent(Payments.PackType.Ssp.ToString());
            _packSaleUiService.ShowOffer();
        }

        /// <summary>
        /// Sends three show-offer events: a generic one with a fixed pack title, one carrying this
        /// wizard's session id, and one through the offer sender with the given pack name and null
        /// as second argument.
        /// </summary>
        private void SendShowOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Super Sale Pack"));
            _analytics.HandleEvent(new SuperSalePackShowOfferEvent(_wizardSessionId));
            _offerAnalyticsSender.SendShowOfferEvent(packName, null);
        }

        /// <summary>
        /// The first event names the provider. The next two record the click under the fixed Ssp
        /// offer type and under the accepted offer's own type. The offer sender gets the offer with
        /// the provider name.
        /// </summary>
        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            _analytics.HandleEvent(new SuperSalePaymentButtonClickEvent("paypal"));
            _analytics.HandleEvent(new ClickPaymentButtonEvent("Super Sale", "PP", OfferType.Ssp.ToString()));
            _analytics.HandleEvent(new ClickPaymentButtonEvent("Super Sale Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString()));
            _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", null);
        }

        /// <summary>
        /// Same four events as the PayPal method, with "card", "FS" and "fastspring" as the
        /// provider values.
        /// </summary>
        private void SendAnalyticsOnFastspringButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            _analytics.HandleEvent(new SuperSalePaymentButtonClickEvent("card"));
            _analytics.HandleEvent(new ClickPaymentButtonEvent("Super Sale", "FS", OfferType.Ssp.ToString()));
            _analytics.HandleEvent(new ClickPaymentButtonEvent("Super Sale Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString()));
            _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "fastspring", null);
        }
    }
}
