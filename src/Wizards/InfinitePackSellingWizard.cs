/*
 * Sells the infinite pack by connecting a state machine to a UI service and payment systems. User
 * actions reach the wizard through its explicit handler interfaces, and each one only fires a
 * trigger on the state machine. The state machine decides what follows and raises events, and the
 * private handlers answer those events by showing UI, validating or activating keys, starting
 * payments and logging analytics. Start fires the barrier trigger and StartWithoutBarrier fires
 * the offer trigger directly. The barrier view model is the only state stored between calls,
 * created when the barrier is shown and closed when it is accepted.
 */
using System;
using Analytics;
using Analytics.Events.FAC;
using Common.Models;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.TextProviders;
using Monetization.ViewModels;

namespace Monetization.Wizards
{
    public class InfinitePackSellingWizard : IInfinitePackSellingWizard, IOfferResultHandler, ICloseHandler, IEnterKeyResultHandler, IBarrierHandler
    {
        #region Constructor

        /// <summary>
        /// Passes the wizard to the UI service as its handlers and then subscribes to every
        /// state-machine event. The Completed relay re-raises the state machine's completion as
        /// this wizard's own Completed event, and does nothing when no one has subscribed.
        /// </summary>
        public InfinitePackSellingWizard(IPack infinitePack, ILicenseChecker licenseChecker, IInfinitePackStateMachine stateMachine, IPackSaleUiService packSaleUiService, IKeyActivationStatisticsSender keyActivationStatisticsSender, IPaymentSystem payPalPaymentSystem, IPaymentSystem fastSpringPaymentSystem, IAnalytics analytics)
        {
            _infinitePack = infinitePack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;
            _analytics = analytics;
            _packSaleUiService.InitializeViewModels(this, this);
            _stateMachine.BarrierShow += ShowBarrier;
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            _stateMachine.Completed += () => Completed?.Invoke();
        }
        
        #endregion

        #region Logic

        /// <summary>
        /// Shows the installed key carried by the trigger, which ShowEnterKeyInstalled takes from
        /// the pack's current license.
        /// </summary>
        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }

        #endregion

        #region ModelHandlers

        private void ShowSuccessDialog(object sender, EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }

        /// <summary>
        /// The pack is activated with the Key taken from a License built from the checker and the
        /// typed key, while statistics are sent with the typed key itself. The statistics sender
        /// may be null and is then skipped. The success-dialog trigger is fired before the
        /// key-entry window is closed.
        /// </summary>
        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            var license = new License(_licenseChecker, e.Key);
            _infinitePack.Activate(license.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _stateMachine.Fire(InfinitePackStateMachineTrigger.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        /// <summary>
        /// Validates the key as it is typed and passes the result straight to the UI. The result is
        /// not modified here.
        /// </summary>
        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            var keyValidationResult = _licenseChecker.CheckKey(e.Key, true);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        /// <summary>
        /// Creates a new barrier view model every time the barrier is shown and keeps it, so
        /// IBarrierHandler.HandleAccept can close that same instance.
        /// </summary>
        private void ShowBarrier(object o, EventArgs eventArgs)
        {
            _barrierViewModel = new AudioDurationConstraintPopupViewModel(new AudioDurationConstraintTextProvider());
            _packSaleUiService.ShowBarrier(_barrierViewModel, this);
        }

        /// <summary>
        /// Each payment gets a new Guid. Any offer type other than Unlimited is logged as the
        /// one-year click, which matches the Year and Unlimited offers the factory builds.
        /// UrlOpened is fired only after Pay returns.
        /// </summary>
        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _fastSpringPaymentSystem.Pay(paymentInfo);

            if (offerAcceptedEventArgs.Offer.Type == OfferType.Unlimited)
            {
                _analytics?.HandleEvent(new InfinitePackFastSpringUnlimitedClickEvent());
            }
            else
            {
                _analytics?.HandleEvent(new InfinitePackFastSpringOneYearClickEvent());
            }           

            _stateMachine.Fire(InfinitePackStateMachineTrigger.UrlOpened);
        }

        /// <summary>
        /// Same steps as the FastSpring handler, but payment goes through PayPal and the PayPal
        /// click events are logged.
        /// </summary>
        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);

            if (offerAcceptedEventArgs.Offer.Type == OfferType.Unlimited)
            {
                _analytics?.HandleEvent(new InfinitePackPayPalUnlimitedClickEvent());
            }
            else
            {
                _analytics?.HandleEvent(new InfinitePackPayPalOneYearClickEvent());
            }

            _stateMachine.Fire(InfinitePackStateMachineTrigger.UrlOpened);
        }

        private void KeyEnter(object sender, EventArgs e)
        {
            _packSaleUiService.ShowEnterKey();
        }

        /// <summary>
        /// Logs the purchase-form view with this wizard's session id before the offer is shown.
        /// </summary>
        private void ShowOffer(object sender, EventArgs e)
        {
            _analytics.HandleEvent(new InfinitePackPurchaseFormShowEvent(_wizardSessionId));
            _packSaleUiService.ShowOffer();
        }
        #endregion

        /// <summary>
        /// Skips the audio-duration barrier and goes straight to the offer.
        /// </summary>
        public void StartWithoutBarrier()
        {
            _stateMachine.Fire(InfinitePackStateMachineTrigger.OfferShow);
        }

        /// <summary>
        /// Begins with the barrier trigger. The offer is reached through
        /// IBarrierHandler.HandleAccept, which fires the offer trigger.
        /// </summary>
        public void Start()
        {
            _stateMachine.Fire(InfinitePackStateMachineTrigger.BarrierShow);
        }

        /// <summary>
        /// Fires the installed-key trigger with the key of the pack's current license as its
        /// argument.
        /// </summary>
        public void ShowEnterKeyInstalled()
        {
            _stateMachine.Fire(InfinitePackStateMachineTrigger.EnterKeyInstalledShow, _infinitePack.GetLicense().Key);
        }

        #region Result handlers

        /// <summary>
        /// Each handler below only fires a trigger, sometimes with the offer or key as its
        /// argument. What happens next depends on the state machine's current state.
        /// </summary>
        void IOfferResultHandler.HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(InfinitePackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }
        
        void IOfferResultHandler.HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(InfinitePackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }
        void IOfferResultHandler.HandlePayWithFastSpring(IOffer offer)
        {
            _stateMachine.Fire(InfinitePackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        void ICloseHandler.HandleClose()
        {
            _stateMachine.Fire(InfinitePackStateMachineTrigger.CloseClicked);
        }

        /// <summary>
        /// Closes the barrier created by ShowBarrier, then moves on to the offer. Until ShowBarrier
        /// has run, _barrierViewModel is null.
        /// </summary>
        void IBarrierHandler.HandleAccept()
        {
            _packSaleUiService.CloseBarrier(_barrierViewModel);
            _stateMachine.Fire(InfinitePackStateMachineTrigger.OfferShow);
        }

        void IBarrierHandler.HandleShown()
        {
            _analytics?.HandleEvent(new InfinitePackShowBarrierEvent());
        }

        void IEnterKeyResultHandler.HandleKeyChanged(string key)
        {
            _stateMachine.Fire(InfinitePackStateMachineTrigger.EnterKeyKeyChanged, key);
        }
        void IEnterKeyResultHandler.HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(InfinitePackStateMachineTrigger.EnterKeyAccept, key);
        }
        void IEnterKeyResultHandler.HandleGetKeyLink()
        {
            _stateMachine.Fire(InfinitePackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Does nothing. This wizard fires no trigger for reactivation requests.
        /// </summary>
        void IEnterKeyResultHandler.HandleReactivateKeyLink(string key)
        {
        }
        /// <summary>
        /// Throws NotSupportedException, so the UI must not route free-key requests to this wizard.
        /// </summary>
        void IEnterKeyResultHandler.HandleGetFreeKeyLink(string key)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region PrivateFields

        /// <summary>
        /// Set once per wizard, so every purchase-form event from the same wizard carries the same
        /// id.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();
        private readonly IPack _infinitePack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IInfinitePackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IAnalytics _analytics;
        /// <summary>
        /// Assigned by ShowBarrier and read by IBarrierHandler.HandleAccept. It is the only field
        /// that changes after construction.
        /// </summary>
        private AudioDurationConstraintPopupViewModel _barrierViewModel;

        #endregion

        /// <summary>
        /// Raised when the state machine reports completion.
        /// </summary>
        public event Action Completed;
    }
}
