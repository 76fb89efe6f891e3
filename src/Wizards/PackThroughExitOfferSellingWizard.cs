/*
 * Runs the exit-offer sale of one pack as a wizard driven by an IExitOfferSaleStateMachine. UI
 * actions come in through the public handler methods and are turned into triggers. The machine's
 * events call back into private methods that show screens, start payments, validate or activate
 * keys, and send analytics. Apart from Completed, the machine's OfferDeclined is also forwarded to
 * outside listeners. Split-test analytics are sent only when the MegaPackEverywhere test was
 * added. FastSpring clicks may go to Stripe, in-app FastSpring or regular FastSpring, chosen by a
 * feature toggle and two environment checks.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Analytics.Events.FVC.SplitTests.MegaPackEverywhere;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.KingLevel;
using Monetization.Services.ReactivateKey;
using SplitTesting;
using SplitTesting.Tests;
using Toggling;

namespace Monetization.Wizards
{
    /// <summary>
    /// Unlike the Mega Pack wizard, the handler interfaces are implemented with public methods, so
    /// callers holding the class type can invoke them directly.
    /// </summary>
    public class PackThroughExitOfferSellingWizard : IPackThroughExitOfferSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IPackThroughExitOfferSellingWizardSpy
    {
        private readonly IPack _sellingPack;
        private readonly IAnalytics _analytics;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IExitOfferSaleStateMachine _stateMachine;
        private readonly IExitOfferSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly IPaymentSystem _stripePaymentSystem;
        private readonly IDotNetFrameworkVersionChecker _dotNetFrameworkVersionChecker;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IExitOfferEventsFactory _exitOfferEventsFactory;

        public PackThroughExitOfferSellingWizard(IPack sellingPack,
            IAnalytics analytics,
            ILicenseChecker licenseChecker,
            IExitOfferSaleStateMachine stateMachine,
            IExitOfferSaleUiService packSaleUiService,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem,
            IPaymentSystem stripePaymentSystem,
            IDotNetFrameworkVersionChecker dotNetFrameworkVersionChecker,
            ICompatibilityChecker inAppCompatibilityChecker,
            IReactivateKeyService reactivateKeyService,
            IExitOfferEventsFactory exitOfferEventsFactory)
        {
            _sellingPack = sellingPack;
            _analytics = analytics;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _inAppFastSpringPaymentSystem = inAppFastSpringPaymentSystem;
            _stripePaymentSystem = stripePaymentSystem;
            _dotNetFrameworkVersionChecker = dotNetFrameworkVersionChecker;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            // Hands this wizard to the UI service as offer and close handler, so button presses
            // come back to the public Handle methods.
            _packSaleUiService.InitializeViewModels(this, this);

            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;

            _stateMachine.Completed += () => Completed?.Invoke();
            // Declining the offer is reported separately from completion; each is forwarded only
            // if someone subscribed.
            _stateMachine.OfferDeclined += () => OfferDeclined?.Invoke();

            _reactivateKeyService = reactivateKeyService;
            _exitOfferEventsFactory = exitOfferEventsFactory;
        }

        public event Action Completed;
        public event Action OfferDeclined;

        public ExitOfferSellingState State => _stateMachine.CurrentState;

        /// <summary>
        /// Throws InvalidCastException if the injected UI service does not also implement
        /// IExitOfferSaleUiServiceSpy.
        /// </summary>
        public IExitOfferSaleUiServiceSpy PackSaleUiService => (IExitOfferSaleUiServiceSpy) _packSaleUiService;

        public void HandleClose()
        {
            // The closed event is sent before CloseClicked is fired, so it is recorded even if the
            // state machine rejects or ends on that trigger.
            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelClosedEvent());
            _stateMachine.Fire(ExitOfferStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        public void HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithFastSpring(IOffer offer)
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(ExitOfferStateMachineTrigger.EnterKeyGetKey);
        }

        public void HandleReactivateKeyLink(string key)
        {
            // A failed reactivation leaves everything unchanged. A successful one activates and
            // closes key entry without firing any trigger.
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _sellingPack.Activate(key);
                _keyActivationStatisticsSender?.SendKeyActivation(key);
                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            throw new NotSupportedException();
        }

        public void Start()
        {
            // An installed pack makes Start do nothing at all: no opened event, no trigger, and
            // the state machine keeps its current state.
            if (!_sellingPack.IsInstalled)
            {
                _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelOpenedEvent());
                _stateMachine.Fire(ExitOfferStateMachineTrigger.OfferShow);
            }
        }

        private void ShowOffer(object sender, EventArgs e)
        {
            SendMegaPackEverywhereShowOfferEvent();

            _packSaleUiService.ShowOffer();
        }

        private void SendMegaPackEverywhereShowOfferEvent()
        {
            // Without the MegaPackEverywhere split test registered, no show-offer event is sent
            // here, but the offer is still shown.
            if (SplitTests.WasAdded<MegaPackEverywhereSplitTest>())
            {
                var group = SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>();
                _analytics.HandleEvent(new ShowOfferEvent(group));
            }
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _packSaleUiService.ShowEnterKey();
        }

        #region payment

        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);
            // The PayPal click event is always the Unlimited one, whatever the offer's type.
            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelPayPalUnlimitedClickEvent());
            SendMegaPackEverywherePaySelectedEvent("paypal");
            _stateMachine.Fire(ExitOfferStateMachineTrigger.UrlOpened);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            // Stripe is used only when the feature toggle is on and the .NET Framework 4.5+ check
            // passes. In that branch no click or pay-selected analytics are sent, since those live
            // in UrlFastspringOpeningInternal.
            if (IncompleteFeatures.IsEnabled<StripeShoppingCartFeature>() && _dotNetFrameworkVersionChecker.IsVersion45OrHigherInstalled)
            {
                // With a null Stripe system this branch starts no payment, yet UrlOpened is still
                // fired below.
                _stripePaymentSystem?.Pay(paymentInfo);
            }
            else
            {
                UrlFastspringOpeningInternal(paymentInfo);
            }

            _stateMachine.Fire(ExitOfferStateMachineTrigger.UrlOpened);
        }

        private void UrlFastspringOpeningInternal(PaymentInfo paymentInfo)
        {
            // Chooses in-app FastSpring only when the compatibility checker approves; otherwise
            // the regular FastSpring system handles the payment.
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }

            // Sent after the payment call, for both FastSpring variants alike.
            _analytics.HandleEvent(_exitOfferEventsFactory.CreateKingLevelFastSpringUnlimitedClickEvent());
            SendMegaPackEverywherePaySelectedEvent("fastspring");
        }
        #endregion

        private void SendMegaPackEverywherePaySelectedEvent(string paymentSystem)
        {
            // Tagged with the split-test group and "paypal" or "fastspring"; skipped entirely when
            // the test was not added.
            if (SplitTests.WasAdded<MegaPackEverywhereSplitTest>())
            {
                var group = SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>();
                _analytics.HandleEvent(new PaySelectedEvent(group, paymentSystem));
            }
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            // The key is checked directly, without a disabled key-entry context. The result goes
            // to the reactivation service first and then to the UI.
            var keyValidationResult = _licenseChecker.CheckKey(e.Key, true);
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        /// <summary>
        /// Activation and statistics happen before SuccessDialogShow fires; the key-entry screen is
        /// closed last.
        /// </summary>
        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            _sellingPack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _stateMachine.Fire(ExitOfferStateMachineTrigger.SuccessDialogShow);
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
    }
}
