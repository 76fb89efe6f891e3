/*
 * Runs one purchase wizard for the remove-branding pack by linking a pack-sale UI service, a state
 * machine, payment systems, key licensing and analytics. User actions reach the public Handle
 * methods, which only fire state-machine triggers. The state machine then raises events, and their
 * handlers show dialogs, start payments, check or activate keys, and fire follow-up triggers such
 * as UrlOpened or SuccessDialogShow. Start must be called to fire the first trigger, which depends
 * on whether the pack is already installed. Analytics branches on the current State, so the
 * payment handlers send their events before firing the next trigger.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.DravotoDialogs;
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
using Monetization.Model;

namespace Monetization.Wizards
{
    /// <summary>
    /// Implements the UI result and close handler interfaces so the pack-sale UI, which is given
    /// this instance at construction, calls back into the Handle methods; IPackSellingWizardSpy
    /// exposes State and the UI service for inspection.
    /// </summary>
    public class RemoveBrandingPackSellingWizard : IRemoveBrandingPackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy
    {
        /// <summary>
        /// Pack whose IsInstalled decides Start's first trigger, and which receives Activate for
        /// accepted or reactivated keys.
        /// </summary>
        private readonly IPack _removeBrandingPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IRemoveBrandingPackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        /// <summary>
        /// PayPal clicks always go to this system; for FastSpring, the in-app system is used
        /// whenever _inAppCompatibilityChecker reports compatibility, and the external one
        /// otherwise.
        /// </summary>
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        /// <summary>
        /// Gates the discount offer: when it is not applicable, a request to show the discount
        /// offer becomes a close.
        /// </summary>
        private readonly IBusinessFeature _giraffeDisplayCondition;
        /// <summary>
        /// Receives the sales-pipeline parameter chosen from the purchase form source when the
        /// regular offer is shown.
        /// </summary>
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly RemoveBrandingPackPurchaseFormSource _purchaseFormSource;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        /// <summary>
        /// Generated once per wizard instance and attached to every session-tagged show and form
        /// event, so the events from one run of the wizard share an id.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();




        /// <summary>
        /// Stores dependencies, binds the UI to this instance and subscribes handlers to the
        /// state-machine events.
        /// </summary>
        public RemoveBrandingPackSellingWizard(
			IPack removeBrandingPack,
			ILicenseChecker licenseChecker,
			IRemoveBrandingPackStateMachine stateMachine, 
			IPackSaleUiService packSaleUiService,
            IKeyActivationStatisticsSender keyActivationStatisticsSender, 
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem, 
            IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem,
            ICompatibilityChecker inAppCompatibilityChecker,
            IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition,
            IPaymentParametersBuilder paymentParametersBuilder,
            RemoveBrandingPackPurchaseFormSource purchaseFormSource,
            IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender)
        {
            _removeBrandingPack = removeBrandingPack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;

            // Passes this instance for both arguments, so offer, key and close actions from the UI
            // come back to the Handle methods below.
            _packSaleUiService.InitializeViewModels(this, this); 

            // Each subscription maps one state-machine event to the private handler that does that
            // step's UI, payment or key work.
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // The lambda reads _purchaseFormSource when Completed is raised, not at subscription,
            // so it sees the value assigned further down in this constructor.
            _stateMachine.Completed += () => Completed?.Invoke(_purchaseFormSource);
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _paymentParametersBuilder = paymentParametersBuilder;
            _purchaseFormSource = purchaseFormSource;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;

        }


        /// <summary>
        /// Sends the show-offer analytics first, which also sets the sales-pipeline payment
        /// parameter, and only then lets the UI show the regular offer.
        /// </summary>
        private void ShowOffer(object sender, EventArgs e)
        {
            SendShowOfferEvent(PackType.RemoveBranding.ToString());
            _packSaleUiService.ShowOffer();
        }

        /// <summary>
        /// Shows the discount offer only when the gating feature applies; otherwise it fires
        /// CloseClicked through HandleClose, as if the user had closed the wizard, and sends no
        /// discount analytics.
        /// </summary>
        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            if (_giraffeDisplayCondition.IsApplicable())
            {
                SendShowDiscountOfferEvent(PackType.RemoveBranding.ToString());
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

        /// <summary>
        /// Starts a PayPal payment for the accepted offer, then sends analytics, then fires
        /// UrlOpened.
        /// </summary>
        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);
            // Must run before UrlOpened is fired, because the analytics branch on State being
            // OpenPayPalUrl or OpenPayPalUrlFromDiscount.
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.UrlOpened);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // A new Guid is made for each click, so separate payment attempts in one wizard get
            // separate ids.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            // Only the OpenFastSpringUrl state takes the regular path; any other state this event
            // arrives in is treated as the discount offer.
            if (State == RemoveBrandingPackSellingState.OpenFastSpringUrl)
            {
                HandleFastspringRegularPayment(paymentInfo);
            }
            else
            {
                HandleFastSpringDiscountPayment(paymentInfo);
            }

            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.UrlOpened);
        }


        /// <summary>
        /// Pays through the in-app FastSpring system when it is compatible, or the external one
        /// otherwise, then sends the regular-offer analytics.
        /// </summary>
        private void HandleFastspringRegularPayment(IPaymentInfo paymentInfo)
        {
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }

            // Yearly offers get the one-year event, and any other type, Lifetime included, gets
            // the unlimited event; for example, a Lifetime offer priced 29.95 sends
            // RemoveBrandingFastSpringUnlimitedClickEvent(29.95).
            if (paymentInfo.Offer.Type == OfferType.Yearly)
            {
                _analytics.HandleEvent(new RemoveBrandingFastSpringOneYearClickEvent(paymentInfo.Offer.Price));
            }
            else
            {
                _analytics.HandleEvent(new RemoveBrandingFastSpringUnlimitedClickEvent(paymentInfo.Offer.Price));
            }

            _analytics.HandleEvent(new RemoveBrandingPaymentSystemClickEvent("fastspring", paymentInfo.Offer.Type.ToString(),
                _purchaseFormSource.ToString()));
            // Still runs in the state that raised UrlFastspringOpening, because the caller fires
            // UrlOpened only after this method returns.
            SendAnalyticsOnPayWithCardButtonClicked(paymentInfo.Offer, "FS");
        }

        /// <summary>
        /// Uses the same payment-system choice as the regular path but sends only the
        /// discount-offer click events.
        /// </summary>
        private void HandleFastSpringDiscountPayment(IPaymentInfo paymentInfo)
        {
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }

            _analytics.HandleEvent(new GiraffeRemoveBrandingFastSpringClickEvent());
            SendAnalyticsOnPayWithCardButtonClicked(paymentInfo.Offer, "FS");
        }

        /// <summary>
        /// Validates the typed key while key entry is disabled in the UI, then passes the same
        /// result to the reactivation service and to the UI.
        /// </summary>
        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            // Declared outside the lambda so the closure can assign it, and the result can be read
            // after ExecuteInDisabledKeyEnterContext returns.
            KeyValidationResult keyValidationResult = null;
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() =>
            {
                keyValidationResult = _licenseChecker.CheckKey(e.Key, true);
            });

            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        /// <summary>
        /// Activates the pack with the accepted key, records the activation, fires
        /// SuccessDialogShow and only then closes key entry.
        /// </summary>
        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            _removeBrandingPack.Activate(e.Key);
            // The null-conditional call skips statistics when no sender was injected.
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.SuccessDialogShow);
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

        /// <summary>
        /// These public entry points are called by the UI; each one only fires a trigger, sometimes
        /// carrying the offer or key, and leaves the work to the state-machine handlers.
        /// </summary>
        public void HandleClose()
        {
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithFastSpring(IOffer offer)
        {
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Bypasses the state machine: after a successful reactivation it activates the pack and
        /// closes key entry directly, with no success dialog; if reactivation fails, nothing
        /// happens.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _removeBrandingPack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.EnterKeyGetFreeKey, key);
        }

        /// <summary>
        /// Raised with this wizard's purchase form source when the state machine reports Completed;
        /// if there are no subscribers, nothing is sent.
        /// </summary>
        public event Action<RemoveBrandingPackPurchaseFormSource> Completed;

        /// <summary>
        /// Picks the first trigger: an installed pack goes to the installed-key view with its
        /// current license key, and otherwise the regular offer is shown.
        /// </summary>
        public void Start()
        {
            if (_removeBrandingPack.IsInstalled)
            {
                _stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.EnterKeyInstalledShow, _removeBrandingPack.GetLicense().Key);
            }
			else
			{
				_stateMachine.Fire(RemoveBrandingPackStateMachineTrigger.OfferShow);
			}
        }

		/// <summary>
		/// Read by the FastSpring and analytics branching to tell the regular flow from the
		/// discount flow.
		/// </summary>
		public RemoveBrandingPackSellingState State => _stateMachine.CurrentState;

        /// <summary>
        /// Casts the UI service to its spy interface; this throws InvalidCastException if the
        /// injected service does not implement IPackSaleUiServiceSpy.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy) _packSaleUiService;

        /// <summary>
        /// Sends the regular-offer show events in a fixed order: the generic pack offer, the
        /// source-specific wizard event, the purchase-form event, then the offer sender. packName
        /// reaches only the offer sender; the other events use fixed names.
        /// </summary>
        private void SendShowOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Remove Branding"));
            IEvent showWizardEvent = null;
            // Each known source sets the sales-pipeline payment parameter that the payment systems
            // may later read, and picks the event to record. A source not listed leaves
            // showWizardEvent null, and null is then passed to HandleEvent.
            switch (_purchaseFormSource)
            {
                case RemoveBrandingPackPurchaseFormSource.FromMenu:
                    showWizardEvent = new RemoveBrandingPackShowWizardFromMenuEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter("fvc_remove_branding_sales_pipeline", "from_help_menu");
                    break;
                case RemoveBrandingPackPurchaseFormSource.FromOutputProperties:
                    _paymentParametersBuilder.SetAdditionalParameter("fvc_remove_branding_sales_pipeline", "from_format_properities");
                    showWizardEvent = new RemoveBrandingPackShowWizardFromOutputProperties(_wizardSessionId);
                    break;
                case RemoveBrandingPackPurchaseFormSource.FromPopupNotification:
                    showWizardEvent = new RemoveBrandingPackShowWizardFromOutputProperties(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter("fvc_remove_branding_sales_pipeline", "from_notification_popup");
                    break;
                case RemoveBrandingPackPurchaseFormSource.FromAfterConversionPopup:
                    showWizardEvent = new RemoveBrandingPackShowWizardFromMenuEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter("fvc_remove_branding_sales_pipeline", "from_banner_after_conversion");
                    break;
            }
            _analytics.HandleEvent(showWizardEvent);

            // Tagged with the same session id as the wizard event above.
            _analytics.HandleEvent(new RemoveBrandingPackShowPurchaseFormEvent(_wizardSessionId));
            _offerAnalyticsSender.SendShowOfferEvent(packName, null);
        }

        /// <summary>
        /// Discount counterpart of SendShowOfferEvent; it sets no payment parameter.
        /// </summary>
        private void SendShowDiscountOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Remove Branding"));
            _analytics.HandleEvent(new GiraffeRemoveBrandingPackShowFormEvent(_wizardSessionId));
            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName);
        }

        /// <summary>
        /// In the discount PayPal state, sends the discount events. In the regular state, sends a
        /// per-type click event, a payment-system event and the offer sender's event. Offer types
        /// other than Yearly and Lifetime get no per-type event here, unlike on the FastSpring
        /// path.
        /// </summary>
        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            if (State == RemoveBrandingPackSellingState.OpenPayPalUrlFromDiscount)
            {
                _analytics.HandleEvent(new GiraffeRemoveBrandingPayPalClickEvent());
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "paypal");
            }
            if (State == RemoveBrandingPackSellingState.OpenPayPalUrl)
            {
                if (offerAcceptedEventArgs.Offer.Type == OfferType.Yearly)
                {
                    _analytics.HandleEvent(new RemoveBrandingPayPalOneYearClickEvent(offerAcceptedEventArgs.Offer.Price));
                }
                else if (offerAcceptedEventArgs.Offer.Type == OfferType.Lifetime)
                {
                    _analytics.HandleEvent(new RemoveBrandingPayPalUnlimitedClickEvent(offerAcceptedEventArgs.Offer.Price));
                }

                _analytics.HandleEvent(new RemoveBrandingPaymentSystemClickEvent("paypal", offerAcceptedEventArgs.Offer.Type.ToString(), _purchaseFormSource.ToString()));
                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", null);

            }
			// Any state other than OpenPayPalUrlFromDiscount labels the click as the regular pack;
			// PP is the payment-system code.
			var clickPaymentButtonEvent=State == RemoveBrandingPackSellingState.OpenPayPalUrlFromDiscount
				? new ClickPaymentButtonEvent("Giraffe Remove Branding", "PP", offerAcceptedEventArgs.Offer.Type.ToString())
				: new ClickPaymentButtonEvent("Remove Branding", "PP", offerAcceptedEventArgs.Offer.Type.ToString());
			_analytics.HandleEvent(clickPaymentButtonEvent);
        }

        /// <summary>
        /// Both callers pass FS as paymentSystem. Whether the discount or the regular pay-selected
        /// event is sent depends on State, and any other state sends only the click event.
        /// </summary>
        private void SendAnalyticsOnPayWithCardButtonClicked(IOffer offer, string paymentSystem)
        {
            if (State == RemoveBrandingPackSellingState.OpenFastSpringUrlFromDiscount)
            {
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offer, "fastspring");
            }
            if (State == RemoveBrandingPackSellingState.OpenFastSpringUrl)
            {
                _offerAnalyticsSender.SendPaySelectedEvent(offer, "fastspring", null);
            }

            var clickPaymentButtonEvent = State == RemoveBrandingPackSellingState.OpenFastSpringUrlFromDiscount
                                             ? new ClickPaymentButtonEvent("Giraffe Remove Branding", paymentSystem, offer.Type.ToString())
                                             : new ClickPaymentButtonEvent("Remove Branding", paymentSystem, offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);
        }
    }
}
