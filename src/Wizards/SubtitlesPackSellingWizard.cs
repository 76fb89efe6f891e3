/*
 * Runs the subtitles pack sales flow. A state machine decides which step comes next, and this
 * wizard reacts to each state event by driving the pack sale UI, opening payment pages, checking
 * and activating license keys and sending analytics. User actions from the UI come back through
 * the public Handle methods, most of which only fire state-machine triggers; the machine then
 * raises the matching event, which a private method here handles. The wizard shows nothing until
 * Start fires the first trigger, and Completed is raised when the machine reports completion. A
 * per-instance session id links the analytics events of one wizard run.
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
    /// <summary>
    /// Acts as the handler for several UI result interfaces at once. One instance owns one pass
    /// through the flow and its own state machine.
    /// </summary>
    public class SubtitlesPackSellingWizard : ISubtitlesPackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy
    {
        private readonly IPack _subtitlesPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly ISubtitlesPackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        /// <summary>
        /// Feature gate for the discount offer. When it is not applicable, the discount-offer step
        /// is turned into a close.
        /// </summary>
        private readonly IBusinessFeature _giraffeDisplayCondition;
        /// <summary>
        /// Chooses which source-specific show-wizard analytics event SendShowOfferEvent sends.
        /// </summary>
        private readonly SubtitlesPackPurchaseFormSource _purchaseFormSource;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;

        /// <summary>
        /// Exposes the UI service through its spy interface. The cast throws InvalidCastException
        /// if the injected service does not implement IPackSaleUiServiceSpy.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy)_packSaleUiService;

        /// <summary>
        /// Created once per wizard, so every show-form event from the same run carries the same id,
        /// and a new wizard gets a new one.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();

        public SubtitlesPackSellingWizard(
            IPack subtitlesPack,
            ILicenseChecker licenseChecker,
            ISubtitlesPackStateMachine stateMachine,
            IPackSaleUiService packSaleUiService,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem,
            ICompatibilityChecker inAppCompatibilityChecker,
            IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition,
            SubtitlesPackPurchaseFormSource purchaseFormSource,
            IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender
            )
        {
            _subtitlesPack = subtitlesPack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;

            // Hands this wizard to the UI service twice, as the handler its view models report
            // user actions to.
            _packSaleUiService.InitializeViewModels(this, this);

            // Each state-machine event is bound to a private handler here. An event with no
            // subscription changes nothing on screen when the machine raises it.
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;

            _stateMachine.EnterKeyShow += KeyEnter;

            _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;

            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;

            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;

            // Re-raises the machine's completion as this wizard's Completed event. The
            // null-conditional call makes it a no-op when nobody has subscribed.
            _stateMachine.Completed += () => Completed?.Invoke();

            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _purchaseFormSource = purchaseFormSource;

            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
        }

        /// <summary>
        /// Read from the state machine on each access, so its value follows every trigger that is
        /// fired.
        /// </summary>
        public SubtitlesPackSellingState State => _stateMachine.CurrentState;

        private void ShowOffer(object sender, EventArgs e)
        {
            // The offer name passed on is the enum name of PackType.Subtitle.
            SendShowOfferEvent(PackType.Subtitle.ToString());
            _packSaleUiService.ShowOffer();
        }

        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            // When the discount offer is not applicable, the step becomes a close: CloseClicked is
            // fired as if the user had dismissed the form.
            if (_giraffeDisplayCondition.IsApplicable())
            {
                SendShowDiscountOfferEvent(PackType.Subtitle.ToString());
                _packSaleUiService.ShowDiscountOffer();
                return;
            }

            HandleClose();
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _packSaleUiService.ShowEnterKey();
        }

        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Each click builds a payment with a fresh Guid, so two clicks on the same offer yield
            // two distinct payment ids.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            _payPalPaymentSystem.Pay(paymentInfo);

            // Analytics run before UrlOpened is fired because they branch on State, which must
            // still report whether the payment came from the discount offer.
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);

            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.UrlOpened);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            // The in-app FastSpring system is used when the compatibility check passes; otherwise
            // the regular FastSpring system gets the same payment info.
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }

            SendAnalyticsOnFastspringButtonClicked(offerAcceptedEventArgs);

            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.UrlOpened);
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            // Starts as null and is set inside the lambda, so the UI service must run the action
            // before ExecuteInDisabledKeyEnterContext returns. Otherwise null reaches both the
            // reactivation service and the UI.
            KeyValidationResult result = null;
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() =>
            {
                result = _licenseChecker.CheckKey(e.Key, true);
            });

            // The same validation result goes first to the reactivation service and then to the
            // UI.
            _reactivateKeyService.HandleKeyValidationResult(result);

            _packSaleUiService.ApplyKeyValidationResult(result);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            // Activates the pack with the accepted key. Sending activation statistics is skipped
            // when no sender was injected.
            _subtitlesPack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);

            // The success-dialog trigger fires before the enter-key view is closed.
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.SuccessDialogShow);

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

        public void HandleClose()
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithFastSpring(IOffer offer)
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.EnterKeyGetKey);
        }

        public void HandleReactivateKeyLink(string key)
        {
            // Reactivation works outside the state machine. On success the key is activated and
            // the enter-key view is closed directly, with no trigger fired; on failure nothing
            // happens.
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _subtitlesPack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);

                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            throw new NotSupportedException();
        }

        public event Action Completed;

        public void Start()
        {
            // An already installed pack skips the offer and opens the installed-key view, using
            // the key from the pack's current license.
            if (_subtitlesPack.IsInstalled)
            {
                _stateMachine.Fire(SubtitlesPackStateMachineTrigger.EnterKeyInstalledShow, _subtitlesPack.GetLicense().Key);
                return;
            }

            _stateMachine.Fire(SubtitlesPackStateMachineTrigger.OfferShow);
        }

        private void SendShowOfferEvent(string packName)
        {
            // Sends a generic show-offer event with a fixed pack name. It then sends the offer
            // sender event with the enum-based name passed in and null as the second value.
            _analytics.HandleEvent(new ShowPackOfferEvent("Subtitles Pack"));

            _offerAnalyticsSender.SendShowOfferEvent(packName, null);
            IEvent showWizardFromEvent;
            // Picks the show-wizard event by the source the wizard was opened from, each carrying
            // the session id. Any source value not listed falls back to the plain
            // SubtitlesPackShowWizardEvent.
            switch (_purchaseFormSource)
            {
                case SubtitlesPackPurchaseFormSource.FromMenu:
                    showWizardFromEvent = new SubtitlesPackShowWizardFromMenuEvent(_wizardSessionId);
                    break;
                case SubtitlesPackPurchaseFormSource.FromAds:
                    showWizardFromEvent = new SubtitlesPackShowWizardFromAdsEvent(_wizardSessionId);
                    break;
                case SubtitlesPackPurchaseFormSource.FromEditor:
                    showWizardFromEvent = new SubtitlesPackShowWizardFromEditorEvent(_wizardSessionId);
                    break;
                case SubtitlesPackPurchaseFormSource.FromConversion:
                    showWizardFromEvent = new SubtitlesPackShowWizardFromConversionEvent(_wizardSessionId);
                    break;
                case SubtitlesPackPurchaseFormSource.FromMainWindow:
                    showWizardFromEvent = new SubtitlesPackShowWizardFromMainWindowEvent(_wizardSessionId);
                    break;
                default:
                    showWizardFromEvent = new SubtitlesPackShowWizardEvent(_wizardSessionId);
                    break;
            }
            _analytics.HandleEvent(showWizardFromEvent);
        }

        private void SendShowDiscountOfferEvent(string packName)
        {
            // The discount variant reports under its own pack name and adds a form-shown event
            // tied to this wizard's session id.
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Subtitles Pack"));
            _analytics.HandleEvent(new GiraffeSubtitlesPackShowFormEvent(_wizardSessionId));

            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName);
        }

        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // State tells whether this payment came from the discount offer. The discount path
            // reports discount events; the regular path reports per-plan events.
            if (State == SubtitlesPackSellingState.OpenPayPalUrlFromDiscount)
            {
                _analytics.HandleEvent(new GiraffeSubtitlesPackPayPalClickEvent());
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "paypal");
            }
            else
            {
                // Only OneYear and Lifetime offers get a plan-specific click event. Any other
                // offer type goes straight to the shared pay-selected event.
                if (offerAcceptedEventArgs.Offer.Type == OfferType.OneYear)
                {
                    _analytics.HandleEvent(new SubtitlesPackPayPalOneYearClickEvent());
                }
                else if (offerAcceptedEventArgs.Offer.Type == OfferType.Lifetime)
                {
                    _analytics.HandleEvent(new SubtitlesPackPayPalUnlimitedClickEvent());
                }

                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", null);
            }

            // State is read again for the common click event, which takes the pack name, "PP" and
            // the offer type's enum name. For example, a Lifetime offer from the regular form
            // gives "Subtitles Pack", "PP", "Lifetime".
            var clickPaymentButtonEvent = State == SubtitlesPackSellingState.OpenPayPalUrlFromDiscount
                                              ? new ClickPaymentButtonEvent("Giraffe Subtitles Pack", "PP",
                                                                            offerAcceptedEventArgs.Offer.Type.ToString())
                                              : new ClickPaymentButtonEvent("Subtitles Pack", "PP",
                                                                            offerAcceptedEventArgs.Offer.Type.ToString());

            _analytics.HandleEvent(clickPaymentButtonEvent);
        }

        private void SendAnalyticsOnFastspringButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Mirrors the PayPal method with FastSpring events and the "fastspring" label,
            // branching on OpenFastSpringUrlFromDiscount instead.
            if (State == SubtitlesPackSellingState.OpenFastSpringUrlFromDiscount)
            {
                _analytics.HandleEvent(new GiraffeSubtitlesPackFastSpringClickEvent());
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "fastspring");
            }
            else
            {
                if (offerAcceptedEventArgs.Offer.Type == OfferType.OneYear)
                {
                    _analytics.HandleEvent(new SubtitlesPackFastSpringOneYearClickEvent());
                }
                else if (offerAcceptedEventArgs.Offer.Type == OfferType.Lifetime)
                {
                    _analytics.HandleEvent(new SubtitlesPackFastSpringUnlimitedClickEvent());
                }

                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "fastspring", null);
            }

            // Same common click event as for PayPal, with "FS" in place of "PP".
            var clickPaymentButtonEvent = State == SubtitlesPackSellingState.OpenFastSpringUrlFromDiscount
                                              ? new ClickPaymentButtonEvent("Giraffe Subtitles Pack", "FS",
                                                                            offerAcceptedEventArgs.Offer.Type.ToString())
                                              : new ClickPaymentButtonEvent("Subtitles Pack", "FS",
                                                                            offerAcceptedEventArgs.Offer.Type.ToString());

            _analytics.HandleEvent(clickPaymentButtonEvent);
        }
    }
}
