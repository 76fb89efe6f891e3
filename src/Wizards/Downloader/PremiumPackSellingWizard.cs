/*
 * Runs one sale of a pack by pairing a state machine with a UI service. User actions arrive
 * through the handler interface methods, which only fire triggers on the state machine. The state
 * machine answers with events that the constructor wired to private handlers. Those handlers show
 * dialogs, send analytics, start payments or activate keys, and often fire a follow-up trigger.
 * Start or StartWithBarrier enters the flow, and Completed is raised when the state machine
 * reports completion. The payment parameter builder is shared state: the offer and barrier steps
 * add sales-pipeline parameters that the completion handler removes again.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Analytics;
using Analytics.Events.FVD.AdvancedCrossSaleSplitTest;
using Analytics.Events.FVD.FvdRemoveBrandingAttentionPopup;
using Analytics.Events.FVD.PremiumPack;
using Common.Features;
using Common.DravotoDialogs;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Packs.Downloader;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Resources;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.ViewModels;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Wizards.Downloader
{
    /// <summary>
    /// Implements the offer, close, key-entry, barrier and gift handler interfaces itself, so the
    /// UI service reports dialog results to this one object and each result becomes a state machine
    /// trigger.
    /// </summary>
    public class PremiumPackSellingWizard : IPremiumPackSellingWizard,
        IOfferResultHandler,
        ICloseHandler,
        IEnterKeyResultHandler,
        IBarrierHandler,
        IGiftHandler,
        IPackSellingWizardSpy
    {
        /// <summary>
        /// Payment parameter keys: ShowOffer and the barrier handler add them, and the Completed
        /// handler removes both when the flow ends.
        /// </summary>
        private const string FvdPremiumPackSalesPipelineString = "fvd_premium_pack_sales_pipeline";
        private const string FvdRemoveBrandingAttentionPopupSalesPipeline = "fvd_RB_from";

        private readonly IPack _premiumPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IPremiumPackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly IGift _unlimitedDownloadsGift;
	    private readonly IAnalytics _analytics;
	    private readonly IPaymentParametersBuilder _paymentParametersBuilder;
	    /// <summary>
	    /// Pack type selects the analytics events and the pack name sent with them; the purchase
	    /// form source decides whether remove-branding popup events and parameters are added.
	    /// </summary>
	    private readonly PackType _packType;
	    private readonly FvdPremiumPackPurchaseFormSource _purchaseFormSource;

        /// <summary>
        /// Hold the view models currently on screen so the handler callbacks can close the same
        /// instances; each is replaced every time its dialog is shown.
        /// </summary>
        private IBarrierViewModel _barrierViewModel;
        private IGiftViewModel _giftViewModel;

        public PremiumPackSellingWizard(
            IPack premiumPack,
            ILicenseChecker licenseChecker,
            IPremiumPackStateMachine stateMachine,
            IPackSaleUiService packSaleUiService,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IReactivateKeyService reactivateKeyService,
            IBusinessFeature giraffeDisplayCondition,
            IGift unlimitedDownloadsGift,
            IAnalytics analytics,
            IPaymentParametersBuilder paymentParametersBuilder,
            PackType packType,
            FvdPremiumPackPurchaseFormSource purchaseFormSource
        )
        {
            _premiumPack = premiumPack;
            _licenseChecker = licenseChecker;
            _stateMachine = stateMachine;
            _packSaleUiService = packSaleUiService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _payPalPaymentSystem = payPalPaymentSystem;
            _fastSpringPaymentSystem = fastSpringPaymentSystem;  

            // Registers the wizard as the callback target before any state machine event can show
            // a dialog.
            packSaleUiService.InitializeViewModels(this, this);
            _stateMachine.OfferShow += ShowOffer;
            _stateMachine.BarrierShow += ShowBarrier;
            _stateMachine.GiftShow += ShowGift;
            _stateMachine.DiscountOfferShow += ShowDiscountOffer;
            _stateMachine.EnterKeyShow += KeyEnter;
            _stateMachine.UrlPayPalOpening += UrlPayPalOpening;
            _stateMachine.UrlFastspringOpening += UrlFastspringOpening;
            _stateMachine.EnterKeyTyping += KeyEnterTyping;
            _stateMachine.EnterKeyAccept += KeyEnterAccept;
            _stateMachine.SuccessDialog += ShowSuccessDialog;
            _stateMachine.EnterKeyInstalled += EnterKeyInstalled;
            // The lambda reads _paymentParametersBuilder when the event fires, not here, so it
            // works even though that field is assigned further down. Subscribers of Completed run
            // before the pipeline parameters are removed.
            _stateMachine.Completed += () =>
            {
                Completed?.Invoke();
                _paymentParametersBuilder.RemoveAdditionalParameter(FvdPremiumPackSalesPipelineString);
                _paymentParametersBuilder.RemoveAdditionalParameter(FvdRemoveBrandingAttentionPopupSalesPipeline);
            };

            _reactivateKeyService = reactivateKeyService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _unlimitedDownloadsGift = unlimitedDownloadsGift;
	        _analytics = analytics;
	        _paymentParametersBuilder = paymentParametersBuilder;
	        _packType = packType;
	        _purchaseFormSource = purchaseFormSource;
        }

        /// <summary>
        /// The state machine owns the state; the wizard keeps no copy of it.
        /// </summary>
        public PremiumPackSellingState State => _stateMachine.CurrentState;

        public event Action Completed;

        public void Start()
        {
            // An installed pack skips the offer and goes straight to the key screen, carrying the
            // key of its current license.
            if (_premiumPack.IsInstalled)
            {
                _stateMachine.Fire(PremiumPackStateMachineTrigger.EnterKeyInstalledShow, _premiumPack.GetLicense().Key);
            }
            else
            {
                _stateMachine.Fire(PremiumPackStateMachineTrigger.OfferShow);
            }
        }

        /// <summary>
        /// Enters the flow at the barrier instead of the offer; accepting the barrier then fires
        /// OfferShow (see IBarrierHandler.HandleAccept).
        /// </summary>
        public void StartWithBarrier()
        {
            _stateMachine.Fire(PremiumPackStateMachineTrigger.BarrierShow);
        }

        public void HandleClose()
        {
            _stateMachine.Fire(PremiumPackStateMachineTrigger.CloseClicked);
        }

        /// <summary>
        /// The cast runs on every read and throws InvalidCastException if the UI service does not
        /// implement IPackSaleUiServiceSpy. ShowDiscountOffer relies on this property to read the
        /// discount price.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService => (IPackSaleUiServiceSpy)_packSaleUiService;

        private void EnterKeyInstalled(object sender, KeyChangedEventArgs e)
        {
            _packSaleUiService.ShowEnterKeyInstalled(e.Key);
        }

        private void ShowSuccessDialog(object sender, EventArgs e)
        {
            _packSaleUiService.ShowSuccessDialog();
        }

        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            // Activation comes before the success trigger, so the success dialog follows an
            // activated pack. The statistics sender may be null and is then skipped; the key
            // dialog is closed last.
            _premiumPack.Activate(e.Key);
            _keyActivationStatisticsSender?.SendKeyActivation(e.Key);
            _stateMachine.Fire(PremiumPackStateMachineTrigger.SuccessDialogShow);
            _packSaleUiService.CloseEnterKey();
        }

        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            // Starts as null and is filled inside the lambda; it is read after
            // ExecuteInDisabledKeyEnterContext returns, so the lambda is expected to have run by
            // then.
            KeyValidationResult validationResult = null;

            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() =>
            {
                validationResult = _licenseChecker.CheckKey(e.Key, true);
            });

            // The reactivation service sees the validation result before the UI applies it.
            _reactivateKeyService.HandleKeyValidationResult(validationResult);

            _packSaleUiService.ApplyKeyValidationResult(validationResult);
        }

	    /// <summary>
	    /// Sends FastSpring button analytics that depend on the current state, then pays and fires
	    /// UrlOpened. States other than the two listed send no events but still pay.
	    /// </summary>
	    private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
	    {
		    switch (_stateMachine.CurrentState)
		    {
			    case PremiumPackSellingState.OpenFastSpringUrl:
				    _analytics.HandleEvent(
					    new FvdClickPayOnPaymentButtonEvent(
						    GetAnalyticsPackName(),
						    "fastspring",
						    offerAcceptedEventArgs.Offer.Type.ToString()
					    )
				    );
				    _analytics.HandleEvent(
					    new AdvancedCrossSaleSplitTestFvdClickPayOnPaymentButtonEvent(
						    GetAnalyticsPackName(),
						    "fastspring",
						    offerAcceptedEventArgs.Offer.Type.ToAnalyticsString(),
						    SplitTests.GetSplitTestGroupFor<AdvancedCrossSaleSplitTest>()
					    )
				    );
				    // Only purchases started from the remove-branding form add the popup
				    // pay-selected event.
				    switch (_purchaseFormSource)
				    {
					    case FvdPremiumPackPurchaseFormSource.RemoveBrandingForm:
						    _analytics.HandleEvent(
							    new FvdRemoveBrandingAttentionPopupPaySelectedEvent(
								    "fastspring",
								    offerAcceptedEventArgs.Offer.Type.ToAnalyticsString()
							    )
						    );
						    break;
				    }
				    break;
			    case PremiumPackSellingState.OpenFastSpringUrlFromDiscount:
				    _analytics.HandleEvent(
					    new FvdClickDiscountPayOnPaymentButtonEvent(
						    GetAnalyticsPackName(),
						    "fastspring"
					    )
				    );
				    _analytics.HandleEvent(
					    new AdvancedCrossSaleSplitTestFvdClickDiscountPayOnPaymentButtonEvent(
						    GetAnalyticsPackName(),
						    "fastspring",
						    SplitTests.GetSplitTestGroupFor<AdvancedCrossSaleSplitTest>()
					    )
				    );
				    break;
		    }
		    // Each payment gets a fresh Guid, so repeated clicks produce separate payment infos.
		    IPaymentInfo paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
		    _fastSpringPaymentSystem.Pay(paymentInfo);
		    // UrlOpened is fired only after Pay has returned.
		    _stateMachine.Fire(PremiumPackStateMachineTrigger.UrlOpened);
	    }

	    /// <summary>
	    /// Mirrors UrlFastspringOpening, using the PayPal states, the "paypal" label and the PayPal
	    /// payment system.
	    /// </summary>
	    private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
	    {
		    switch (_stateMachine.CurrentState)
		    {
			    case PremiumPackSellingState.OpenPayPalUrl:
				    _analytics.HandleEvent(
					    new FvdClickPayOnPaymentButtonEvent
					    (
						    GetAnalyticsPackName(),
						    "paypal",
						    offerAcceptedEventArgs.Offer.Type.ToString()
					    )
				    );
				    _analytics.HandleEvent(
					    new AdvancedCrossSaleSplitTestFvdClickPayOnPaymentButtonEvent(
						    GetAnalyticsPackName(),
						    "paypal",
						    offerAcceptedEventArgs.Offer.Type.ToAnalyticsString(),
						    SplitTests.GetSplitTestGroupFor<AdvancedCrossSaleSplitTest>()
					    )
				    );
				    switch (_purchaseFormSource)
				    {
					    case FvdPremiumPackPurchaseFormSource.RemoveBrandingForm:
						    _analytics.HandleEvent(
							    new FvdRemoveBrandingAttentionPopupPaySelectedEvent(
								    "paypal",
								    offerAcceptedEventArgs.Offer.Type.ToAnalyticsString()
							    )
						    );
						    break;
				    }
				    break;
			    case PremiumPackSellingState.OpenPayPalUrlFromDiscount:
				    _analytics.HandleEvent(
					    new FvdClickDiscountPayOnPaymentButtonEvent
					    (
						    GetAnalyticsPackName(),
						    "paypal"
					    )
				    );
				    _analytics.HandleEvent(
					    new AdvancedCrossSaleSplitTestFvdClickDiscountPayOnPaymentButtonEvent(
						    GetAnalyticsPackName(),
						    "paypal",
						    SplitTests.GetSplitTestGroupFor<AdvancedCrossSaleSplitTest>()
					    )
				    );
				    break;
		    }
		    IPaymentInfo paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

		    _payPalPaymentSystem.Pay(paymentInfo);
		    _stateMachine.Fire(PremiumPackStateMachineTrigger.UrlOpened);
	    }

        private void KeyEnter(object sender, EventArgs e)
        {
            _packSaleUiService.ShowEnterKey();
        }

        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            // When the display condition does not apply, the wizard fires CloseClicked through
            // HandleClose, as if the user had closed it.
            if (_giraffeDisplayCondition.IsApplicable())
            {
                // Invariant culture fixes the decimal point, so a price of 19.99 is sent as
                // "19.99" even under a locale that writes "19,99".
                string discountPrice = PackSaleUiService.ContainerViewModel.DiscountOfferViewModel
                    .Offer.Price.ToString(CultureInfo.InvariantCulture);
                _analytics.HandleEvent(new FvdShowDiscountOfferEvent(GetAnalyticsPackName(), discountPrice));
                _analytics.HandleEvent(
                    new AdvancedCrossSaleSplitTestFvdShowDiscountOfferEvent(
                        GetAnalyticsPackName(),
                        SplitTests.GetSplitTestGroupFor<AdvancedCrossSaleSplitTest>()
                    )
                );
                _packSaleUiService.ShowDiscountOffer();
            }
            else
            {
                HandleClose();
            }
        }

        private void ShowOffer(object sender, EventArgs e)
        {
            // Analytics depend on the pack type; ConversionPremium and any other type send no
            // event here but still see the offer.
            switch (_packType)
            {
                case PackType.Premium:
                    _analytics.HandleEvent(new FvdShowOfferEvent());
                    _analytics.HandleEvent(
                        new AdvancedCrossSaleSplitTestFvdShowOfferEvent(
                            GetAnalyticsPackName(),
                            SplitTests.GetSplitTestGroupFor<AdvancedCrossSaleSplitTest>()
                        )
                    );
                    break;
                case PackType.RemoveBranding:
                    _analytics.HandleEvent(new FvdShowRemoveBrandingOfferEvent());
                    _analytics.HandleEvent(
                        new AdvancedCrossSaleSplitTestFvdShowOfferEvent(
                            GetAnalyticsPackName(),
                            SplitTests.GetSplitTestGroupFor<AdvancedCrossSaleSplitTest>()
                        )
                    );
                    switch (_purchaseFormSource)
                    {
                        case FvdPremiumPackPurchaseFormSource.RemoveBrandingForm:
                            // Tags payments that come from the remove-branding popup; the
                            // Completed handler removes this parameter.
                            _paymentParametersBuilder.SetAdditionalParameter(FvdRemoveBrandingAttentionPopupSalesPipeline, "notification_popup");
                            break;
                    }
                    break;
            }
            _packSaleUiService.ShowOffer();
        }

        private void ShowBarrier(object o, EventArgs eventArgs)
        {
            // A new barrier view model is built each time and kept in _barrierViewModel so
            // HandleAccept can close it.
            _barrierViewModel = new VideoDurationConstraintPopupViewModel(new VideoDurationConstraintTextProvider());
            _packSaleUiService.ShowBarrier(_barrierViewModel, this);
        }

        private void ShowGift(object sender, EventArgs e)
        {
            // IGiftHandler.HandleShown marks the gift obtained, so once it has been shown, later
            // GiftShow events return here.
            if (_unlimitedDownloadsGift.IsObtained)
                return;
            _giftViewModel = new UnlimitedDownloadsGiftPopupViewModel(new UnlimitedDownloadsGiftTextProvider());
            _packSaleUiService.ShowGift(_giftViewModel, this);
        }

        #region Handlers implementations

        /// <summary>
        /// Each handler turns a dialog result into a trigger; the state machine then raises the
        /// event whose handler does the work.
        /// </summary>
        void IOfferResultHandler.HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(PremiumPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        void IOfferResultHandler.HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(PremiumPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        void IOfferResultHandler.HandlePayWithFastSpring(IOffer offer)
        {
            _stateMachine.Fire(PremiumPackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        void IEnterKeyResultHandler.HandleKeyChanged(string key)
        {
            _stateMachine.Fire(PremiumPackStateMachineTrigger.EnterKeyTyping, key);
        }

        void IEnterKeyResultHandler.HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(PremiumPackStateMachineTrigger.EnterKeyAccept, key);
        }

        void IEnterKeyResultHandler.HandleGetKeyLink()
        {
            _stateMachine.Fire(PremiumPackStateMachineTrigger.EnterKeyGetKey);
        }

        void IEnterKeyResultHandler.HandleReactivateKeyLink(string key)
        {
            // A failed reactivation changes nothing here. A successful one activates the pack and
            // closes the key dialog, but unlike accepting a key it does not fire
            // SuccessDialogShow.
            if (!_reactivateKeyService.TryReactivateKey(key))
                return;

            _premiumPack.Activate(key);
            _keyActivationStatisticsSender?.SendKeyActivation(key);
            _packSaleUiService.CloseEnterKey();
        }

        void IEnterKeyResultHandler.HandleGetFreeKeyLink(string key)
        {
            // This wizard does not support the free-key link; calling it throws.
            throw new NotSupportedException();
        }

        void IBarrierHandler.HandleShown()
        {
            // Tags payments made after the barrier with the from_barrier pipeline value until
            // Completed removes it.
            _paymentParametersBuilder.SetAdditionalParameter(FvdPremiumPackSalesPipelineString, "from_barrier");
        }

        void IBarrierHandler.HandleAccept()
        {
            // The barrier dialog is closed before OfferShow is fired.
            _packSaleUiService.CloseBarrier(_barrierViewModel);
            _stateMachine.Fire(PremiumPackStateMachineTrigger.OfferShow);
        }

        void IGiftHandler.HandleShown()
        {
            // Marking the gift obtained as soon as it is shown makes ShowGift skip it on later
            // events.
            _unlimitedDownloadsGift.Obtain();
        }

        void IGiftHandler.HandleContinue()
        {
            _packSaleUiService.CloseGift(_giftViewModel);
        }

        #endregion

        /// <summary>
        /// Maps the pack type to the name sent with analytics; any type not listed gives an empty
        /// name.
        /// </summary>
        private string GetAnalyticsPackName()
        {
            switch (_packType)
            {
                case PackType.Premium:
                    return "Premium";
                case PackType.RemoveBranding:
                    return "RemoveBranding";
                case PackType.ConversionPremium:
                    return "ConversionPremium";
                default:
                    return string.Empty;
            }
        }
    }
}
