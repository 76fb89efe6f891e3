/*
 * Runs one Mp3 pack purchase flow by pairing a state machine with a UI service. User actions
 * arrive through the Handle* methods, which mostly just fire triggers. The state machine answers
 * by raising events whose handlers here show forms, start payments, check keys or send analytics,
 * and several of those handlers fire a follow-up trigger back into the machine. Start picks the
 * first trigger based on whether the pack is already installed. Before Start can be called, the
 * constructor registers the wizard as the UI's result handler and subscribes all the events. The
 * analytics helpers read the current state to tell discount-offer clicks from regular ones.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Features;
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
    public class Mp3PackSellingWizard : IMp3PackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy
    {
        /// <summary>
        /// One id per wizard instance, attached to the discount-form analytics event so that event
        /// can be tied to this flow.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();
        private readonly IPack _mp3Pack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IMp3PackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IReferralSystemService _referralSystemService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        /// <summary>
        /// Raised when the state machine reports completion, through the lambda subscribed in the
        /// constructor.
        /// </summary>
        public event Action Completed;
        public Mp3PackSellingWizard(IPack mp3Pack, 
                                    ILicenseChecker licenseChecker, 
                                    IMp3PackStateMachine stateMachine, 
                                    IPackSaleUiService packSaleUiService, 
                                    IKeyActivationStatisticsSender keyActivationStatisticsSender,
                                    IAnalytics analytics,
                                    IPaymentSystem payPalPaymentSystem,
                                    IPaymentSystem fastSpringPaymentSystem,
                                    IPaymentSystem inAppFastSpringPaymentSystem,
                                    ICompatibilityChecker inAppCompatibilityChecker,
                                    IReactivateKeyService reactivateKeyService,
                                    IReferralSystemService referralSystemService,
                                    IBusinessFeature giraffeDisplayCondition,
                                    IOfferAnalyticsSender offerAnalyticsSender,
                                    IDiscountOfferAnalyticsSender discountOfferAnalyticsSender)
        {
            _mp3Pack = mp3Pack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _reactivateKeyService = reactivateKeyService;
            _referralSystemService = referralSystemService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;

            // The wizard passes itself for both handler parameters because it implements the
            // result and close handler interfaces, so UI callbacks land in the Handle* methods
            // below.
            _packSaleUiService.InitializeViewModels(this, this);

            // Every subscription is made here in the constructor, before Start fires the first
            // trigger, so the first event the machine raises already has a handler.
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.ReferalUrlOpening += ReferalUrlOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;           
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // The null-conditional call makes completion harmless when no one has subscribed to
            // Completed.
            _stateMachine.Completed += () => Completed?.Invoke();
        }
        #region Event Handlers
        private void ShowOffer(object sender, EventArgs e)
        {
            SendShowOfferEvent(PackType.Mp3.ToString());
            _packSaleUiService.ShowOffer();
        }

        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            // When the discount condition does not apply, the discount form is skipped. The flow
            // closes exactly as if the user had clicked close, because HandleClose fires
            // CloseClicked.
            if (_giraffeDisplayCondition.IsApplicable())
            {
                SendShowDiscountOfferEvent(nameof(PackType.Mp3));
                _packSaleUiService.ShowDiscountOffer();
            }
            else
            {
                HandleClose();
            }
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _packSaleUiService.ShowEnterKey();
        }

        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Each payment gets a new Guid, so two clicks on the same offer produce two distinct
            // PaymentInfo objects. Analytics are sent before UrlOpened is fired because they
            // compare State with the discount-path state.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);
            _stateMachine.Fire(Mp3PackStateMachineTrigger.UrlOpened);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            // The in-app FastSpring system is used when the compatibility checker allows it;
            // otherwise the regular FastSpring system gets the same PaymentInfo.
            if (_inAppCompatibilityChecker.IsCompatible())
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            else
                _fastSpringPaymentSystem.Pay(paymentInfo); 
            SendAnalyticsOnFastspringButtonClicked(offerAcceptedEventArgs);
            _stateMachine.Fire(Mp3PackStateMachineTrigger.UrlOpened);
        }

        private void ReferalUrlOpening(object sender, KeyChangedEventArgs e)
        {
            // The free-key press is logged with the key typed so far, then the referral page opens
            // and the machine is told the URL was opened.
            _analytics.HandleEvent(new GetFreeKeyButtonPressedEvent(e.Key));
            _referralSystemService.NavigateToReferralPage();
            _stateMachine.Fire(Mp3PackStateMachineTrigger.OpenedReferalUrl);
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            // result starts as null and is set inside the callback. The two calls below assume the
            // callback has run by the time ExecuteInDisabledKeyEnterContext returns; if it has
            // not, they receive null.
            KeyValidationResult result = null;
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() =>
            {
                result = _licenseChecker.CheckKey(e.Key, true);
            });
            // The reactivate service sees the validation result before the UI applies it, and both
            // receive the same object.
            _reactivateKeyService.HandleKeyValidationResult(result);
            _packSaleUiService.ApplyKeyValidationResult(result);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            // The pack is activated before the success trigger fires, and key entry is closed only
            // after SuccessDialogShow. If the statistics sender is null, the activation is simply
            // not reported.
            _mp3Pack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _stateMachine.Fire(Mp3PackStateMachineTrigger.SuccessDialogShow);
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
        #endregion

        /// <summary>
        /// Mirrors the machine's current state. The analytics helpers compare it with
        /// OpenPayPalUrlFromDiscount and OpenFastSpringUrlFromDiscount.
        /// </summary>
        public Mp3PackSellingState State => _stateMachine.CurrentState;

        public IPackSaleUiServiceSpy PackSaleUiService
        {
            // The cast requires the injected UI service to also implement IPackSaleUiServiceSpy;
            // otherwise this getter throws InvalidCastException.
            get { return (IPackSaleUiServiceSpy)_packSaleUiService; }
        }

        public void Start()
        {
            // An installed pack opens straight to the installed-key view with the current license
            // key; otherwise the flow begins at the offer.
            if (_mp3Pack.IsInstalled)
                _stateMachine.Fire(Mp3PackStateMachineTrigger.EnterKeyInstalledShow, _mp3Pack.GetLicense().Key);
            else
                _stateMachine.Fire(Mp3PackStateMachineTrigger.OfferShow);
        }
        #region IMp3PackSellingWizard implementation
        public void HandleClose()
        {
            // ShowDiscountOffer also calls this method, so skipping the discount form goes down
            // the same close path as a user click.
            _stateMachine.Fire(Mp3PackStateMachineTrigger.CloseClicked);
        }
      
        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            // The chosen offer travels with the trigger and comes back as
            // OfferAcceptedEventArgs.Offer in the payment URL handlers.
            _stateMachine.Fire(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithFastSpring(IOffer offer)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }
        
        public void HandleKeyChanged(string key)
        {
            // This fires on every key change, so each edit runs a full license check in
            // KeyEnterTyping.
            _stateMachine.Fire(Mp3PackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.EnterKeyGetKey);
        }

        public void HandleReactivateKeyLink(string key)
        {
            // Reactivation bypasses the state machine. On success it activates the pack, reports
            // the key and closes key entry directly, without the success-dialog trigger; on
            // failure it does nothing here.
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _mp3Pack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            _stateMachine.Fire(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey, key);
        }
        #endregion

        private void SendShowOfferEvent(string packName)
        {
            // The general event always carries the literal "Mp3 Pack" label, while packName goes
            // only to the offer sender. ShowOffer passes PackType.Mp3.ToString(), which is "Mp3".
            _analytics.HandleEvent(new ShowPackOfferEvent("Mp3 Pack"));
            _offerAnalyticsSender.SendShowOfferEvent(packName);
        }

        private void SendShowDiscountOfferEvent(string packName)
        {
            // A discount form sends three events: the general one labelled "Giraffe Mp3 Pack", the
            // form event tied to this wizard's session id, and the discount sender's event with
            // packName.
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Mp3 Pack"));
            _analytics.HandleEvent(new GiraffeMp3PackShowFormEvent(_wizardSessionId));
            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName);
        }

        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // A discount click sends the Giraffe PayPal event and the discount pay-selected event.
            // A regular click sends a plan-specific event only for OneYear or Unlimited offers,
            // but sends pay-selected for any offer type.
            if (State.Equals(Mp3PackSellingState.OpenPayPalUrlFromDiscount))
            {
                _analytics.HandleEvent(new GiraffeMp3PackPayPalClickEvent());
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "paypal");
            }
            else
            {
                if (offerAcceptedEventArgs.Offer.Type.Equals(OfferType.OneYear))
                    _analytics.HandleEvent(new Mp3PackPayPalOneYearClickEvent());
                else if (offerAcceptedEventArgs.Offer.Type.Equals(OfferType.Unlimited))
                    _analytics.HandleEvent(new Mp3PackPayPalUnlimitedClickEvent());
                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal");
            }
            // Sent in every case. For example, an Unlimited offer from the regular form gives
            // ("Mp3 Pack", "PP", "Unlimited"), and the same offer from the discount form gives
            // ("Giraffe Mp3 Pack", "PP", "Unlimited").
            var paymentButtonEvent = State.Equals(Mp3PackSellingState.OpenPayPalUrlFromDiscount) ?
                new ClickPaymentButtonEvent("Giraffe Mp3 Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString()) :
                new ClickPaymentButtonEvent("Mp3 Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(paymentButtonEvent);
        }

        private void SendAnalyticsOnFastspringButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Mirrors the PayPal method with the FastSpring events, the "fastspring" label and the
            // "FS" code. It checks OpenFastSpringUrlFromDiscount, so the PayPal discount state
            // never marks a FastSpring click as a discount click.
            if (State.Equals(Mp3PackSellingState.OpenFastSpringUrlFromDiscount))
            {
                _analytics.HandleEvent(new GiraffeMp3PackFastSpringClickEvent());
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "fastspring");
            }
            else
            {
                if (offerAcceptedEventArgs.Offer.Type.Equals(OfferType.OneYear))
                    _analytics.HandleEvent(new Mp3PackFastSpringOneYearClickEvent());
                else if (offerAcceptedEventArgs.Offer.Type.Equals(OfferType.Unlimited))
                    _analytics.HandleEvent(new Mp3PackFastSpringUnlimitedClickEvent());
                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "fastspring");
            }
            var paymentButtonEvent = State.Equals(Mp3PackSellingState.OpenFastSpringUrlFromDiscount) ?
                new ClickPaymentButtonEvent("Giraffe Mp3 Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString()) :
                new ClickPaymentButtonEvent("Mp3 Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(paymentButtonEvent);
        }
    }
}
