/*
 * Runs the Mega Pack sale as a wizard driven by an IMegaPackStateMachine. UI callbacks (offer
 * buttons, close, key entry) arrive through the explicitly implemented handler interfaces and
 * become state machine triggers. The machine's events call back into private methods that show
 * screens, start payments, validate or activate keys, and send analytics. Start picks the first
 * trigger, depending on whether the pack is already installed. Every analytics event from one
 * wizard carries the same session id, and the purchase form source chooses which show-wizard event
 * is sent and is added to payment parameters.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Experiments.Tools;
using Common.Models;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.ReactivateKey;

namespace Monetization.Wizards
{
    /// <summary>
    /// Handler interfaces are implemented explicitly, so UI code reaches them only through the
    /// interface the UI service was given in InitializeViewModels.
    /// </summary>
    public class MegaPackSellingWizard : IMegaPackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy
    {
        /// <summary>
        /// The explicit cast throws InvalidCastException if the injected UI service does not also
        /// implement IPackSaleUiServiceSpy.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy)_packSaleUiService;
        private readonly IPack _megaPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IMegaPackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IExtendablePaymentParametersBuilder _paymentParametersBuilder;
        private readonly MegaPackPurchaseFormSource _purchaseFormSource;
        /// <summary>
        /// Created once per wizard instance and attached to every Mega Pack-specific analytics
        /// event it sends, so events from one showing of the wizard can be grouped together.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();

        public MegaPackSellingWizard(IPack megaPack, ILicenseChecker licenseChecker, IMegaPackStateMachine stateMachine, IPackSaleUiService packSaleUiService,
            IKeyActivationStatisticsSender keyActivationStatisticsSender, IAnalytics analytics, IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem, ICompatibilityChecker inAppCompatibilityChecker, IReactivateKeyService reactivateKeyService,
            IOfferAnalyticsSender offerAnalyticsSender, IExtendablePaymentParametersBuilder paymentParametersBuilder, MegaPackPurchaseFormSource purchaseFormSource)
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
            // Registers this wizard as both the offer result handler and the close handler, so UI
            // actions flow back into the Fire calls below.
            _packSaleUiService.InitializeViewModels(this, this);

            // The state machine subscriptions are made here, so Start and the handlers must only
            // be called on a fully constructed wizard for the events to reach this instance.
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // Forwards the machine's completion; the null-conditional means completion with no
            // outside subscriber is ignored.
            _stateMachine.Completed += () => Completed?.Invoke();
            _reactivateKeyService = reactivateKeyService;
            _offerAnalyticsSender = offerAnalyticsSender;
            _paymentParametersBuilder = paymentParametersBuilder;
            _purchaseFormSource = purchaseFormSource;
        }

        /// <summary>
        /// Exposes the state machine's current state directly; the wizard keeps no state of its
        /// own.
        /// </summary>
        public MegaPackSellingState State => _stateMachine.CurrentState;

        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }

        private void ShowSuccessDialog(object sender, EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }

        /// <summary>
        /// Order matters: the pack is activated and the optional statistics sender notified before
        /// SuccessDialogShow fires, and the key-entry screen is closed only after that trigger has
        /// been fired.
        /// </summary>
        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            _megaPack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _stateMachine.Fire(MegaPackStateMachineTrigger.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            KeyValidationResult keyValidationResult = null;
            // The license check runs inside the UI service's disabled key-entry context. The
            // lambda captures the result so it can then go to the reactivation service first and
            // to the UI second.
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() => keyValidationResult = _licenseChecker.CheckKey(e.Key, true));
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Each payment attempt gets a fresh Guid, so repeated clicks produce distinct payment
            // records for the same offer.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);

            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);

            _stateMachine.Fire(MegaPackStateMachineTrigger.UrlOpened);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            // The in-app FastSpring system is used only when the compatibility checker approves;
            // otherwise the regular FastSpring system receives the same PaymentInfo.
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }
            SendAnalyticsOnFastspringButtonClicked(offerAcceptedEventArgs);
            // Payment is started and analytics sent before UrlOpened is fired, matching the PayPal
            // path.
            _stateMachine.Fire(MegaPackStateMachineTrigger.UrlOpened);
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _packSaleUiService.ShowEnterKey();
        }

        private void ShowOffer(object sender, EventArgs e)
        {
            // The form source is written into payment parameters each time the offer is shown,
            // before any payment button can be pressed.
            SetAdditionalParameterToPaymentAnalyticsData();
            SendShowOfferEvent(PackType.MegaPack.ToString());
            _packSaleUiService.ShowOffer();
        }

        public void Start()
        {
            // An installed pack skips the offer entirely and goes to the installed-key screen with
            // the current license key; the return keeps OfferShow from also firing.
            if (_megaPack.IsInstalled)
            {
                _stateMachine.Fire(MegaPackStateMachineTrigger.EnterKeyInstalledShow, _megaPack.GetLicense().Key);
                return;
            }

            _stateMachine.Fire(MegaPackStateMachineTrigger.OfferShow);
        }

        public event Action Completed;

        /// <summary>
        /// Each handler here only fires a trigger; whether the trigger is accepted in the current
        /// state is up to the state machine.
        /// </summary>
        void IOfferResultHandler.HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        void IOfferResultHandler.HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        void IOfferResultHandler.HandlePayWithFastSpring(IOffer offer)
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        void ICloseHandler.HandleClose()
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.CloseClicked);
        }

        void IEnterKeyResultHandler.HandleKeyChanged(string key)
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.EnterKeyTyping, key);
        }

        void IEnterKeyResultHandler.HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.EnterKeyAccept, key);
        }

        void IEnterKeyResultHandler.HandleGetKeyLink()
        {
            _stateMachine.Fire(MegaPackStateMachineTrigger.EnterKeyGetKey);
        }

        public void HandleReactivateKeyLink(string key)
        {
            // When reactivation fails, nothing happens: no activation, no statistics and the
            // key-entry screen stays open. Unlike KeyEnterAccept, success here fires no trigger,
            // so no success dialog is requested.
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _megaPack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            // This wizard has no free-key flow; any call throws.
            throw new NotSupportedException();
        }

        private void SendShowOfferEvent(string packName)
        {
            // This first event always carries the fixed label; packName goes to the offer event below.
            _analytics.HandleEvent(new ShowPackOfferEvent("Mega Pack"));

            IEvent analyticsEvent;
            // FromMenu and FromAds get their own wizard-shown events; any other source falls to
            // the generic MegaPackShowWizardEvent.
            switch (_purchaseFormSource)
            {
                case MegaPackPurchaseFormSource.FromMenu:
                    analyticsEvent = new MegaPackShowWizardFromMenuEvent(_wizardSessionId);
                    break;
                case MegaPackPurchaseFormSource.FromAds:
                    analyticsEvent = new MegaPackShowWizardFromAdsEvent(_wizardSessionId);
                    break;
                default:
                    analyticsEvent = new MegaPackShowWizardEvent(_wizardSessionId);
                    break;
            }
            _analytics.HandleEvent(analyticsEvent);
            // Called from ShowOffer with "MegaPack" from PackType, unlike the fixed "Mega Pack"
            // label above.
            _offerAnalyticsSender.SendShowOfferEvent(packName, _purchaseFormSource.ToAnalyticsString());
        }

        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Only OneYear and Unlimited offers get a type-specific event; any other offer type
            // skips the switch but still sends the two general events below.
            switch (offerAcceptedEventArgs.Offer.Type)
            {
                case OfferType.OneYear:
                    _analytics.HandleEvent(new MegaPackPayPalOneYearClickEvent(_wizardSessionId));
                    break;
                case OfferType.Unlimited:
                    _analytics.HandleEvent(new MegaPackPayPalUnlimitedClickEvent(_wizardSessionId));
                    break;
            }
            // For example, an Unlimited offer paid by PayPal sends
            // MegaPackPayPalUnlimitedClickEvent, then ClickPaymentButtonEvent("Mega Pack", "PP",
            // "Unlimited"), then a pay-selected event tagged "paypal" with the form source string.
            _analytics.HandleEvent(new ClickPaymentButtonEvent("Mega Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString()));
            _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", _purchaseFormSource.ToAnalyticsString());
        }

        private void SendAnalyticsOnFastspringButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            switch (offerAcceptedEventArgs.Offer.Type)
            {
                case OfferType.OneYear:
                    _analytics.HandleEvent(new MegaPackFastSpringOneYearClickEvent(_wizardSessionId));
                    break;
                case OfferType.Unlimited:
                    _analytics.HandleEvent(new MegaPackFastSpringUnlimitedClickEvent(_wizardSessionId));
                    break;
            }
            // Same sequence as PayPal but tagged "FS" and "fastspring"; the event is the same
            // whichever FastSpring system was used.
            _analytics.HandleEvent(new ClickPaymentButtonEvent("Mega Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString()));
            _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "fastspring", _purchaseFormSource.ToAnalyticsString());
        }

        private void SetAdditionalParameterToPaymentAnalyticsData()
        {
            // Records which purchase form opened the Mega Pack, as the string from
            // ToAnalyticsString, under a fixed parameter key.
            _paymentParametersBuilder.SetAdditionalParameter("fvc_mega_pack_from", _purchaseFormSource.ToAnalyticsString());
        }
    }
}
