/*
 * Runs one sale of the web pack as a wizard driven by a state machine. The UI service calls the
 * public Handle methods, and each one fires a trigger. The state machine then raises events, and
 * the private handlers react to them by showing dialogs, starting a payment, checking or
 * activating a key, or sending analytics. Some handlers fire a follow-up trigger, so control
 * passes back and forth between the wizard and the machine. All analytics events from one wizard
 * carry the same session id. Start must be called to show the first offer.
 */
using System;
using Analytics;
using Common.DravotoDialogs;
using Common.Models;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Payments;
using Monetization.Resources;
using Common.Features;
using Analytics.Events.FVC;
using Monetization.Services.TextProviders;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Model;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Wizards
{
    /// <summary>
    /// Receives UI callbacks through the handler interfaces and passes them to the state machine.
    /// It exposes the UI service to tests through the spy interface.
    /// </summary>
    public class WebPackSellingWizard : IWebPackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy
    {
        /// <summary>
        /// Created once per wizard instance. Every session-tagged analytics event from this run
        /// carries it, so the events of one sale can be grouped.
        /// </summary>
        private readonly System.Guid _wizardSessionId = System.Guid.NewGuid();

        private readonly IPack _webPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IWebPackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;

        public IPackSaleUiServiceSpy PackSaleUiService
        {
            // The explicit cast throws InvalidCastException if the injected UI service does not
            // implement IPackSaleUiServiceSpy.
            get { return (IPackSaleUiServiceSpy)_packSaleUiService; }
        }

        public WebPackSellingWizard(IPack webPack, 
            ILicenseChecker licenseChecker,
            IWebPackStateMachine stateMachine, 
            IPackSaleUiService packSaleUiService,
            IKeyActivationStatisticsSender keyActivationStatisticsSender, 
            IAnalytics analytics, 
            IPaymentSystem payPalPaymentSystem, 
            IPaymentSystem fastSpringPaymentSystem, 
            IReactivateKeyService reactivateKeyService, 
            IBusinessFeature giraffeDisplayCondition, 
            IPaymentSystem inAppFastSpringPaymentSystem, 
            ICompatibilityChecker inAppCompatibilityChecker, 
            IOfferAnalyticsSender offerAnalyticsSender, 
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender)
        {
            _webPack = webPack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            // The wizard passes itself twice, once for each handler interface the view models call
            // back into.
            _packSaleUiService.InitializeViewModels(this, this);

            // These subscriptions last as long as the state machine. Each machine event maps to
            // one private handler below, and Completed is forwarded to this wizard's own Completed
            // event.
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            _stateMachine.Completed += () => Completed?.Invoke();

            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
        }

        public WebPackSellingState State
        {
            // Reads the machine's live state, so the value changes as triggers are fired.
            get { return _stateMachine.CurrentState; }
        }

        /// <summary>
        /// Runs when the machine reports that the PayPal page should open. Each click creates a
        /// PaymentInfo with a new Guid for the accepted offer.
        /// </summary>
        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(System.Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);
            
            // The analytics call reads State to tell whether the click came from the discount
            // offer. It therefore runs before UrlOpened is fired, since that trigger may move the
            // machine to another state.
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);

            _stateMachine.Fire(WebPackStateMachineTrigger.UrlOpened);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Uses the same steps as the PayPal path, except that the FastSpring system is chosen
            // at call time.
            var paymentInfo = new PaymentInfo(System.Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            // If the in-app checker reports compatibility, the in-app FastSpring system takes the
            // payment; otherwise the plain FastSpring system does.
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }

            SendAnalyticsOnFastspringButtonClicked(offerAcceptedEventArgs);
            _stateMachine.Fire(WebPackStateMachineTrigger.UrlOpened);
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            // The lambda assigns the captured local, so it stays null unless
            // ExecuteInDisabledKeyEnterContext runs the action before it returns. The result goes
            // first to the reactivation service and then to the UI.
            KeyValidationResult keyValidationResult = null;
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() => keyValidationResult = _licenseChecker.CheckKey(e.Key, true));
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            // Activates the pack with the typed key. The statistics call is skipped when no sender
            // was injected, and the UI leaves key entry only after the success-dialog trigger has
            // been fired.
            _webPack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _stateMachine.Fire(WebPackStateMachineTrigger.SuccessDialogShow);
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

        private void ShowOffer(object sender, EventArgs e)
        {
            SendShowOfferEvent(PackType.Web.ToString());
            _packSaleUiService.ShowOffer();
        }

        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            // If the business feature is not applicable, the discount offer is never shown and
            // analytics are not sent. The wizard closes as though the user had clicked close.
            if (_giraffeDisplayCondition.IsApplicable())
            {
                SendShowDiscountOfferEvent(PackType.Web.ToString());
                _packSaleUiService.ShowDiscountOffer();
                return;
            }

            HandleClose();
        }
        
        /// <summary>
        /// The methods from here to HandleGetKeyLink turn UI callbacks into state machine triggers.
        /// Key and offer arguments travel with the trigger, and the machine decides what comes
        /// next.
        /// </summary>
        public void HandleClose()
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithFastSpring(IOffer offer)
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Goes around the state machine. If reactivation fails, nothing else happens. On success,
        /// the pack is activated, the activation is logged if a statistics sender exists, and key
        /// entry is closed without firing any trigger.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (!_reactivateKeyService.TryReactivateKey(key))
            {
                return;
            }
            _webPack.Activate(key);
            _keyActivationStatisticsSender?.SendKeyActivation(key);
            _packSaleUiService.CloseEnterKey();
        }
       
        /// <summary>
        /// Entry point of the flow: firing OfferShow makes the machine raise OfferShow, and
        /// ShowOffer then sends analytics and displays the offer.
        /// </summary>
        public void Start()
        {
            _stateMachine.Fire(WebPackStateMachineTrigger.OfferShow);
        }

        public void ShowEnterKeyInstalled()
        {
            // Takes the key from the license the pack currently holds and passes it with the
            // trigger, so the installed-key view can show it.
            _stateMachine.Fire(WebPackStateMachineTrigger.EnterKeyInstalledShow, _webPack.GetLicense().Key);
        }

        public void HandleGetFreeKeyLink(string key)
        {
            throw new NotSupportedException();
        }

        public event Action Completed;

        /// <summary>
        /// Sends one show-offer event to three sinks: a session-tagged event, a generic event
        /// labelled "Web Pack", and the offer sender with the pack name, which is "Web" from
        /// PackType.Web.
        /// </summary>
        private void SendShowOfferEvent(string packName)
        {
            _analytics.HandleEvent(new WebPackShowOfferEvent(_wizardSessionId));
            _analytics.HandleEvent(new ShowPackOfferEvent("Web Pack"));
            _offerAnalyticsSender.SendShowOfferEvent(packName);
        }

        /// <summary>
        /// Sends to the same three kinds of sinks as SendShowOfferEvent, but uses the discount
        /// event types and the label "Giraffe Web Pack".
        /// </summary>
        private void SendShowDiscountOfferEvent(string packName)
        {
            _analytics.HandleEvent(new GiraffeWebPackShowFormEvent(_wizardSessionId));
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Web Pack"));
            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName);
        }
        
        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // The state is read once, so both branches below agree. For example, in
            // OpenPayPalUrlFromDiscount with an offer of type T, the wizard sends
            // GiraffeWebPackPayPalClickEvent, then SendPaySelectedDiscountEvent(offer, "paypal"),
            // then ClickPaymentButtonEvent("Giraffe Web Pack", "PP", "T"). Any other state
            // produces the Web Pack versions of these events.
            var currentState = State;
            if (currentState == WebPackSellingState.OpenPayPalUrlFromDiscount)
            {
                _analytics.HandleEvent(new GiraffeWebPackPayPalClickEvent(_wizardSessionId, offerAcceptedEventArgs.Offer.Type.ToString()));
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "paypal");
            }
            else
            {
                _analytics.HandleEvent(new WebPackPayPalClickEvent(_wizardSessionId, offerAcceptedEventArgs.Offer.Type.ToString()));
                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal");
            }
            var sellingEvent = (currentState == WebPackSellingState.OpenPayPalUrlFromDiscount)
                ? new ClickPaymentButtonEvent("Giraffe Web Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString())
                : new ClickPaymentButtonEvent("Web Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(sellingEvent);
        }

        private void SendAnalyticsOnFastspringButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Follows the same pattern as the PayPal method, but keys on
            // OpenFastSpringUrlFromDiscount and uses the "fastspring" and "FS" tags.
            var state = State;
            if (state == WebPackSellingState.OpenFastSpringUrlFromDiscount)
            {
                _analytics.HandleEvent(new GiraffeWebPackFastspringClickEvent(_wizardSessionId, offerAcceptedEventArgs.Offer.Type.ToString()));
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "fastspring");
            }
            else
            {
                _analytics.HandleEvent(new WebPackFastspringClickEvent(_wizardSessionId, offerAcceptedEventArgs.Offer.Type.ToString()));
                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "fastspring");
            }
            var sellingEvent = (state == WebPackSellingState.OpenFastSpringUrlFromDiscount) 
                ? new ClickPaymentButtonEvent("Giraffe Web Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString()) 
                : new ClickPaymentButtonEvent("Web Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(sellingEvent);
        }
    }
}
