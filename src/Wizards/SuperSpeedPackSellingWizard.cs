/*
 * Runs the pack's sale flow by turning UI callbacks into triggers on a state machine and reacting
 * to the events it raises. The public Handle methods and Start only fire triggers. The private
 * handlers subscribed in the constructor do the work: they show views, start payments, check or
 * activate keys and send analytics. The payment handlers fire UrlOpened themselves once payment
 * has started. The click-analytics helpers read the machine's current state, so they are called
 * before that trigger. Completion of the state machine is re-raised as this wizard's Completed
 * event.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Analytics;
using Analytics.Events.FVC;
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
using Toggling;

namespace Monetization.Wizards
{
    public class SuperSpeedPackSellingWizard : ISuperSpeedPackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackSellingWizardSpy
    {
        public event Action Completed;

        /// <summary>
        /// The cast is unchecked, so reading this property throws InvalidCastException unless the
        /// injected UI service also implements IPackSaleUiServiceSpy.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService { get { return (IPackSaleUiServiceSpy)_packSaleUiService; } }

        private readonly IPack _superSpeedPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly ISuperSpeedPackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly IPaymentSystem _stripePaymentSystem;
        private readonly IDotNetFrameworkVersionChecker _dotNetFrameworkVersionChecker;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        /// <summary>
        /// Decides in ShowDiscountOffer whether the discount offer appears or the flow closes
        /// instead.
        /// </summary>
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly ISpeedPackOfferPlacementStateMachine _speedPackOfferPlacementStateMachine;

        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;

        public SuperSpeedPackSellingWizard(IPack superSpeedPack, ILicenseChecker licenseChecker, ISuperSpeedPackStateMachine stateMachine, IPackSaleUiService packSaleUiService, IKeyActivationStatisticsSender keyActivationStatisticsSender, IAnalytics analytics, IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem, IPaymentSystem inAppFastSpringPaymentSystem, IPaymentSystem stripePaymentSystem, IDotNetFrameworkVersionChecker dotNetFrameworkVersionChecker, ICompatibilityChecker inAppCompatibilityChecker, IReactivateKeyService reactivateKeyService, IBusinessFeature giraffeDisplayCondition, ISpeedPackOfferPlacementStateMachine speedPackOfferPlacementStateMachine, IOfferAnalyticsSender offerAnalyticsSender, IDiscountOfferAnalyticsSender discountOfferAnalyticsSender)
        {
            _superSpeedPack = superSpeedPack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _analytics = analytics;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _stripePaymentSystem = stripePaymentSystem;
            _dotNetFrameworkVersionChecker = dotNetFrameworkVersionChecker;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _speedPackOfferPlacementStateMachine = speedPackOfferPlacementStateMachine;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
            // The wizard registers itself as the offer handler and the key-entry handler, so every
            // button in the views comes back through the public Handle methods below.
            _packSaleUiService.InitializeViewModels(this, this);

            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // Forwards the state machine's completion to this wizard's subscribers; the null check
            // keeps it from throwing when nobody has subscribed.
            _stateMachine.Completed += () =>
                {
                    if (Completed != null)
                        Completed();
                };
        }

        /// <summary>
        /// The analytics helpers compare this value against the pay-url states to tell a discount
        /// purchase from a plain one.
        /// </summary>
        public SuperSpeedPackSellingState State { get { return _stateMachine.CurrentState; } }

        private void ShowOffer(object sender, EventArgs e)
        {
            SendShowOfferEvent(PackType.SuperSpeed.ToString());
            _packSaleUiService.ShowOffer();
        }

        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            // When the condition does not apply, the discount step is skipped by firing the same
            // CloseClicked trigger a user close would fire, and no discount analytics are sent.
            if (_giraffeDisplayCondition.IsApplicable())
            {
                SendShowDiscountOfferEvent(PackType.SuperSpeed.ToString());
                _packSaleUiService.ShowDiscountOffer();
            }
            else HandleClose(); 
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _packSaleUiService.ShowEnterKey();
        }

        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Each payment attempt gets a new Guid, so two clicks on the same offer produce two
            // distinct payment infos.
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);

            // Analytics must run before UrlOpened is fired, because the helper reads State to
            // choose between the discount and plain events while the machine is still in the
            // pay-url state.
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.UrlOpened);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            // Stripe is used only when the feature toggle is on and .NET 4.5 or later is
            // installed. In that branch no click analytics are sent, and only the FastSpring
            // branch calls SendAnalyticsOnFastspringButtonClicked.
            if (Toggling.IncompleteFeatures.IsEnabled<StripeShoppingCartFeature>() && _dotNetFrameworkVersionChecker.IsVersion45OrHigherInstalled)
            {
                _stripePaymentSystem.Pay(paymentInfo);
            }
            else
            {
                UrlFastspringOpeningInternal(paymentInfo);
                SendAnalyticsOnFastspringButtonClicked(offerAcceptedEventArgs);
            }

            // UrlOpened is fired on both branches once payment has been handed off.
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.UrlOpened);
        }

        private void UrlFastspringOpeningInternal(PaymentInfo paymentInfo)
        {
            // Both FastSpring systems receive the same payment info; the compatibility check only
            // selects which system is used.
            if (_inAppCompatibilityChecker.IsCompatible())
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            else _fastSpringPaymentSystem.Pay(paymentInfo);
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            // The closure writes this local, and the value is read after the call returns, so this
            // relies on ExecuteInDisabledKeyEnterContext running the action synchronously. If the
            // action were not run, both consumers below would receive null.
            KeyValidationResult keyValidationResult = null;
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() =>
            {
                keyValidationResult = _licenseChecker.CheckKey(e.Key, true);
            });
            // The result goes to the reactivation service first and only then to the UI.
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            // The pack is activated before statistics are sent and before SuccessDialogShow is
            // fired. The entry view is closed only after that trigger, so the success dialog is
            // requested while the entry view is still open.
            _superSpeedPack.Activate(e.Key);
            
            // The statistics sender is optional; without it the key is still activated.
            if (_keyActivationStatisticsSender != null)
                _keyActivationStatisticsSender.SendKeyActivation(e.Key);

            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.SuccessDialogShow);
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
        /// These Handle methods only translate UI actions into triggers; what happens next is
        /// decided by the state machine and the events it raises.
        /// </summary>
        public void HandleClose()
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithFastSpring(IOffer offer)
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Reactivation bypasses the state machine. On success it activates the pack, sends
        /// statistics and closes the entry view without firing any trigger. On failure nothing
        /// happens here.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _superSpeedPack.Activate(key);
                if (_keyActivationStatisticsSender != null)
                    _keyActivationStatisticsSender.SendKeyActivation(key);

                _packSaleUiService.CloseEnterKey();
            }
        }

        /// <summary>
        /// Free keys are not offered for this pack, so any call throws.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void HandleGetFreeKeyLink(string key)
        {
            throw new NotSupportedException(); 
        }

        public void Start()
        {
            // An installed pack opens the installed-key view with its current license key, and
            // GetLicense is only called in that case. Any other pack starts at the offer.
            if (_superSpeedPack.IsInstalled)
                _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.EnterKeyInstalledShow, _superSpeedPack.GetLicense().Key);
            else _stateMachine.Fire(SuperSpeedPackStateMachineTrigger.OfferShow);
        }

        private void SendShowOfferEvent(string packName)
        {
            // The legacy event always carries the fixed name "Super Speed", while the offer sender
            // gets the name from PackType.
            _analytics.HandleEvent(new ShowPackOfferEvent("Super Speed"));
            _offerAnalyticsSender.SendShowOfferEvent(packName, null);
        }

        private void SendShowDiscountOfferEvent(string packName)
        {
            // The discount variant uses its own fixed name so that it can be told apart from the
            // plain offer in analytics.
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Super Speed"));
            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName);
        }

        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Example: in OpenPayPalUrlFromDiscount with an annual offer, the event is ("Giraffe
            // Super Speed", "PP", offer type). In any other state the event uses "Super Speed".
            var clickPaymentButtonEvent = State == SuperSpeedPackSellingState.OpenPayPalUrlFromDiscount ? new ClickPaymentButtonEvent("Giraffe Super Speed", "PP", offerAcceptedEventArgs.Offer.Type.ToString()) : new ClickPaymentButtonEvent("Super Speed", "PP", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);

            // At most one of the two senders is called. In a state other than the two pay-url
            // states, only the click event above is sent.
            if (State == SuperSpeedPackSellingState.OpenPayPalUrlFromDiscount)
            {
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "paypal");
            }

            if (State == SuperSpeedPackSellingState.OpenPayPalUrl)
            {
                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal", null);
            }
        }

        private void SendAnalyticsOnFastspringButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            // Mirrors the PayPal helper with "FS" and the FastSpring states. It is reached only
            // from the non-Stripe branch of UrlFastspringOpening.
            var clickPaymentButtonEvent = State == SuperSpeedPackSellingState.OpenFastSpringUrlFromDiscount ? new ClickPaymentButtonEvent("Giraffe Super Speed", "FS", offerAcceptedEventArgs.Offer.Type.ToString()) : new ClickPaymentButtonEvent("Super Speed", "FS", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);

            if (State == SuperSpeedPackSellingState.OpenFastSpringUrlFromDiscount)
            {
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "fastspring");
            }

            if (State == SuperSpeedPackSellingState.OpenFastSpringUrl)
            {
                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "fastspring", null);
            }
        }
    }
}
