/*
 * Drives the gold pack sale as a set of handlers around a state machine. Start and the public
 * Handle methods only fire triggers, and the machine answers by raising events that the private
 * handlers turn into dialogs, payments, key checks and analytics. Payment handlers send their
 * analytics before firing UrlOpened, because that analytics code branches on State.
 * SendShowOfferEvent stores a purchase-source value in the shared payment parameters builder, and
 * the machine's Completed handler removes it again. Show events from one wizard instance all carry
 * the same session id.
 */
using System;
using Analytics;
using Analytics.Events.FVC;
using Common.Features;
using Common.DravotoDialogs;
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

namespace Monetization.Wizards.GoldPack
{
    public class GoldPackSellingWizard :
        IGoldPackSellingWizard,
        IOfferResultHandler,
        ICloseHandler,
        IEnterKeyResultHandler,
        IPackSellingWizardSpy
    {
        /// <summary>
        /// Key of the additional payment parameter that records where the purchase form was opened
        /// from. It is set when the offer is shown and removed when the machine completes.
        /// </summary>
        private const string FvcGoldPackFromString = "fvc_gold_pack_from";
        private readonly IPack _goldPack;
        private readonly ILicenseChecker _licenseChecker;
        private readonly IGoldPackStateMachine _stateMachine;
        private readonly IPackSaleUiService _packSaleUiService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IPaymentSystem _payPalPaymentSystem;
        private readonly IPaymentSystem _fastSpringPaymentSystem;
        private readonly IPaymentSystem _inAppFastSpringPaymentSystem;
        private readonly IPaymentSystem _stripePaymentSystem;
        private readonly IDotNetFrameworkVersionChecker _dotNetFrameworkVersionChecker;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IReferralSystemService _referralSystemService;
        private readonly IBusinessFeature _giraffeDisplayCondition;
        private readonly ICompatibilityChecker _inAppCompatibilityChecker;
        private readonly GoldPackPurchaseFormSource _purchaseFormSource;
        private readonly IPaymentParametersBuilder _paymentParametersBuilder;
        private readonly IOfferAnalyticsSender _offerAnalyticsSender;
        private readonly IDiscountOfferAnalyticsSender _discountOfferAnalyticsSender;
        /// <summary>
        /// Created once per wizard instance, so the show events sent by one wizard share this id
        /// and can be grouped together.
        /// </summary>
        private readonly Guid _wizardSessionId = Guid.NewGuid();

        /// <summary>
        /// Exposes the UI service through its spy interface. The cast throws InvalidCastException
        /// if the injected service does not implement IPackSaleUiServiceSpy.
        /// </summary>
        public IPackSaleUiServiceSpy PackSaleUiService
        {
            get { return (IPackSaleUiServiceSpy)_packSaleUiService; }
        }

        public GoldPackSellingWizard(IPack goldPack,
            ILicenseChecker licenseChecker,
            IGoldPackStateMachine stateMachine,
            IPackSaleUiService packSaleUiService,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IPaymentSystem payPalPaymentSystem,
            IPaymentSystem fastSpringPaymentSystem,
            IPaymentSystem inAppFastSpringPaymentSystem,
            IPaymentSystem stripePaymentSystem,
            IDotNetFrameworkVersionChecker dotNetFrameworkVersionChecker,
            IReactivateKeyService reactivateKeyService,
            IReferralSystemService referralSystemService,
            IBusinessFeature giraffeDisplayCondition,
            ICompatibilityChecker inAppCompatibilityChecker,
            GoldPackPurchaseFormSource purchaseFormSource,
            IPaymentParametersBuilder paymentParametersBuilder,
            IOfferAnalyticsSender offerAnalyticsSender,
            IDiscountOfferAnalyticsSender discountOfferAnalyticsSender)
        {
            _goldPack = goldPack;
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
            // Registers this wizard with the UI service in two handler roles, so that the view
            // models can report user actions back to this wizard.
            _packSaleUiService.InitializeViewModels(this, this);
            // Every step of the sale runs through these events. The Handle methods only fire
            // triggers, and the machine decides which of the handlers bound here runs next.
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
            // The lambda reads _paymentParametersBuilder when it runs, not when it is subscribed.
            // The assignment further down is therefore in place as long as the machine completes
            // after the constructor has returned.
            _stateMachine.Completed += () =>
            {
                if (Completed != null)
                {
                    Completed();
                }
                // Removes the source value that SendShowOfferEvent set. Without this step, a later
                // payment from a source that sets no value would still send the old one.
                if (_paymentParametersBuilder.IsExistsAdditionalParameter(FvcGoldPackFromString))
                {
                    _paymentParametersBuilder.RemoveAdditionalParameter(FvcGoldPackFromString);
                }
            };
            _reactivateKeyService = reactivateKeyService;
            _referralSystemService = referralSystemService;
            _giraffeDisplayCondition = giraffeDisplayCondition;
            _inAppCompatibilityChecker = inAppCompatibilityChecker;
            _purchaseFormSource = purchaseFormSource;
            _paymentParametersBuilder = paymentParametersBuilder;
            _offerAnalyticsSender = offerAnalyticsSender;
            _discountOfferAnalyticsSender = discountOfferAnalyticsSender;
        }

        public GoldPackSellingState State
        {
            get { return _stateMachine.CurrentState; }
        }

        /// <summary>
        /// True only for the custom watermark source. The value is passed into the gold pack click
        /// events so that those purchases can be told apart.
        /// </summary>
        private bool IsPurchaseFromCustomWatermark
        {
            get { return _purchaseFormSource == GoldPackPurchaseFormSource.FromCustomWatermark; }
        }

        /// <summary>
        /// Each payment gets a fresh Guid. Analytics are sent before UrlOpened is fired, because
        /// SendAnalyticsOnPaypalButtonClicked branches on State and must still see the state the
        /// machine was in when it raised this event.
        /// </summary>
        private void UrlPayPalOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);
            _payPalPaymentSystem.Pay(paymentInfo);
            SendAnalyticsOnPaypalButtonClicked(offerAcceptedEventArgs);
            _stateMachine.Fire(GoldPackStateMachineTrigger.UrlOpened);
        }

        private void UrlFastspringOpening(object sender, OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            var paymentInfo = new PaymentInfo(Guid.NewGuid(), offerAcceptedEventArgs.Offer);

            // Stripe takes the payment only when its feature toggle is on and .NET Framework 4.5
            // or higher is installed. That branch sends none of the button click analytics that
            // the FastSpring branch sends.
            if (IncompleteFeatures.IsEnabled<StripeShoppingCartFeature>() &&
                _dotNetFrameworkVersionChecker.IsVersion45OrHigherInstalled)
            {
                _stripePaymentSystem.Pay(paymentInfo);
            }
            else
            {
                // The payment starts before the analytics call, and both run before UrlOpened is
                // fired. This order lets SendAnalyticsOnFastspringButtonClicked still see the
                // discount or the regular FastSpring state.
                UrlFastspringOpeningInternal(paymentInfo);
                SendAnalyticsOnFastspringButtonClicked(offerAcceptedEventArgs);
            }
            _stateMachine.Fire(GoldPackStateMachineTrigger.UrlOpened);
        }

        /// <summary>
        /// Uses the in-app FastSpring system when the compatibility checker allows it and the plain
        /// FastSpring system otherwise. Both receive the same PaymentInfo.
        /// </summary>
        private void UrlFastspringOpeningInternal(PaymentInfo paymentInfo)
        {
            if (_inAppCompatibilityChecker.IsCompatible())
            {
                _inAppFastSpringPaymentSystem.Pay(paymentInfo);
            }
            else
            {
                _fastSpringPaymentSystem.Pay(paymentInfo);
            }
        }

        /// <summary>
        /// Records the free-key button press with the typed key, opens the referral page, then
        /// fires OpenedReferalUrl.
        /// </summary>
        private void ReferalUrlOpening(object sender, KeyChangedEventArgs e)
        {
            _analytics.HandleEvent(new GetFreeKeyButtonPressedEvent(e.Key));
            _referralSystemService.NavigateToReferralPage();
            _stateMachine.Fire(GoldPackStateMachineTrigger.OpenedReferalUrl);
        }

        /// <summary>
        /// Runs on every key change. The key is checked inside the UI service's disabled key-entry
        /// context, and the captured result is read right after that call returns. Both following
        /// calls therefore depend on the action having run by then; otherwise they receive null.
        /// The reactivation service sees the result before the view applies it.
        /// </summary>
        private void KeyEnterTyping(object sender, KeyChangedEventArgs e)
        {
            KeyValidationResult keyValidationResult = null;
            _packSaleUiService.ExecuteInDisabledKeyEnterContext(() =>
            {
                keyValidationResult = _licenseChecker.CheckKey(e.Key, true);
            });
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            _packSaleUiService.ApplyKeyValidationResult(keyValidationResult);
        }

        /// <summary>
        /// Activates the pack with the accepted key and reports the activation only when a
        /// statistics sender was supplied, since that field may be null. It fires SuccessDialogShow
        /// before closing the key entry view.
        /// </summary>
        private void KeyEnterAccept(object sender, KeyChangedEventArgs e)
        {
            _goldPack.Activate(e.Key);

            if (_keyActivationStatisticsSender != null)
            {
                _keyActivationStatisticsSender.SendKeyActivation(e.Key);
            }

            _stateMachine.Fire(GoldPackStateMachineTrigger.SuccessDialogShow);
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
            SendShowOfferEvent(PackType.GoldPack.ToString());
            _packSaleUiService.ShowOffer();
        }

        /// <summary>
        /// The discount offer shows only when the business feature applies. Otherwise the wizard
        /// behaves as if the user had closed it and fires CloseClicked.
        /// </summary>
        private void ShowDiscountOffer(object sender, EventArgs e)
        {
            if (_giraffeDisplayCondition.IsApplicable())
            {
                SendShowDiscountOfferEvent(PackType.GoldPack.ToString());
                _packSaleUiService.ShowDiscountOffer();
            }
            else
            {
                HandleClose();
            }
        }

        public void HandleClose()
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.CloseClicked);
        }

        public void HandleAlreadyHaveKey()
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.OfferAlreadyHaveKeyClicked);
        }

        /// <summary>
        /// The chosen offer is passed along with the trigger. The payment handlers read it from
        /// OfferAcceptedEventArgs.Offer.
        /// </summary>
        public void HandlePayWithPayPal(IOffer offer)
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.OfferPayPalButtonClicked, offer);
        }

        public void HandlePayWithFastSpring(IOffer offer)
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.OfferFastSpringButtonClicked, offer);
        }

        public void HandleKeyChanged(string key)
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.EnterKeyTyping, key);
        }

        public void HandleEnteredKeyAccept(string key)
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.EnterKeyAccept, key);
        }

        public void HandleGetKeyLink()
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.EnterKeyGetKey);
        }

        /// <summary>
        /// Works outside the state machine. When TryReactivateKey returns true, the pack is
        /// activated and the key entry is closed directly, with no trigger fired and no success
        /// dialog shown. When it returns false, nothing happens.
        /// </summary>
        public void HandleReactivateKeyLink(string key)
        {
            if (_reactivateKeyService.TryReactivateKey(key))
            {
                _goldPack.Activate(key);

                if (_keyActivationStatisticsSender != null)
                {
                    _keyActivationStatisticsSender.SendKeyActivation(key);
                }

                _packSaleUiService.CloseEnterKey();
            }
        }

        public void HandleGetFreeKeyLink(string key)
        {
            _stateMachine.Fire(GoldPackStateMachineTrigger.EnterKeyGetFreeKey, key);
        }

        /// <summary>
        /// Entry point after construction. An installed pack opens the installed-key view with its
        /// current license key; otherwise the sale begins with the offer.
        /// </summary>
        public void Start()
        {
            if (_goldPack.IsInstalled)
            {
                _stateMachine.Fire(GoldPackStateMachineTrigger.EnterKeyInstalledShow, _goldPack.GetLicense().Key);
            }
            else
            {
                _stateMachine.Fire(GoldPackStateMachineTrigger.OfferShow);
            }
        }
        /// <summary>
        /// Raised from the state machine's Completed handler in the constructor. It is null when no
        /// one has subscribed, and that handler checks for this.
        /// </summary>
        public event Action Completed;

        /// <summary>
        /// packName goes to the offer analytics sender, while the generic event always carries the
        /// fixed name Gold Pack. Each known source maps to its own show event and a value for the
        /// source parameter; for example, FromAds sends GoldPackShowWizardFromAdsEvent and sets
        /// from_ads. Any other source sends the plain GoldPackShowWizardEvent and leaves the
        /// parameter untouched.
        /// </summary>
        private void SendShowOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Gold Pack"));
            _offerAnalyticsSender.SendShowOfferEvent(packName);
            IEvent showWizardEvent;
            switch (_purchaseFormSource)
            {
                case GoldPackPurchaseFormSource.FromMenu:
                    showWizardEvent = new GoldPackShowWizardFromMenuEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter(FvcGoldPackFromString, "from_help_menu");
                    break;
                case GoldPackPurchaseFormSource.FromAds:
                    showWizardEvent = new GoldPackShowWizardFromAdsEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter(FvcGoldPackFromString, "from_ads");
                    break;
                case GoldPackPurchaseFormSource.FromDvd:
                    showWizardEvent = new GoldPackShowWizardFromDvdEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter(FvcGoldPackFromString, "dvdmenu");
                    break;
                case GoldPackPurchaseFormSource.FromConversion:
                    showWizardEvent = new GoldPackShowWizardFromConversionEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter(FvcGoldPackFromString, "from_conversion");
                    break;
                case GoldPackPurchaseFormSource.FromCustomWatermark:
                    showWizardEvent = new GoldPackShowWizardFromCustomWatermarkEvent(_wizardSessionId);
                    _paymentParametersBuilder.SetAdditionalParameter(FvcGoldPackFromString, "from_custom_watermark");
                    break;
                default:
                    showWizardEvent = new GoldPackShowWizardEvent(_wizardSessionId);
                    break;
            }
            _analytics.HandleEvent(showWizardEvent);
        }

        /// <summary>
        /// The discount counterpart of SendShowOfferEvent sends the Giraffe show events with the
        /// same session id but sets no payment parameter.
        /// </summary>
        private void SendShowDiscountOfferEvent(string packName)
        {
            _analytics.HandleEvent(new ShowPackOfferEvent("Giraffe Gold Pack"));
            _analytics.HandleEvent(new GiraffeGoldPackShowFormEvent(_wizardSessionId));
            _discountOfferAnalyticsSender.SendShowDiscountOfferEvent(packName);
        }

        /// <summary>
        /// The two state checks cannot both hold, so at most one group of detailed events is sent.
        /// In the regular PayPal state, a one-year or lifetime offer adds its matching click event
        /// and any other offer type adds none. SendPaySelectedEvent is still sent there for every
        /// offer type.
        /// </summary>
        private void SendAnalyticsOnPaypalButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            if (State == GoldPackSellingState.OpenPayPalUrlFromDiscount)
            {
                _analytics.HandleEvent(new GiraffeGoldPackPayPalClickEvent());
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "paypal");
            }
            if (State == GoldPackSellingState.OpenPayPalUrl)
            {
                if (offerAcceptedEventArgs.Offer.Type == OfferType.OneYearUpgrade)
                {
                    _analytics.HandleEvent(new GoldPackPayPalOneYearClickEvent(IsPurchaseFromCustomWatermark));
                }
                else if (offerAcceptedEventArgs.Offer.Type == OfferType.LifetimeUpgrade)
                {
                    _analytics.HandleEvent(new GoldPackPayPalUnlimitedClickEvent(IsPurchaseFromCustomWatermark));
                }
                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "paypal");
            }

            // Sent in every state, but labelled as the Giraffe pack only from the discount state.
            // For example, a lifetime offer from the regular offer gives Gold Pack, PP,
            // LifetimeUpgrade.
            var clickPaymentButtonEvent = State == GoldPackSellingState.OpenPayPalUrlFromDiscount
                ? new ClickPaymentButtonEvent("Giraffe Gold Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString())
                : new ClickPaymentButtonEvent("Gold Pack", "PP", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);
        }

        /// <summary>
        /// Mirrors the PayPal analytics, using the FastSpring states and events.
        /// UrlFastspringOpening calls it only on its non-Stripe path.
        /// </summary>
        private void SendAnalyticsOnFastspringButtonClicked(OfferAcceptedEventArgs offerAcceptedEventArgs)
        {
            if (State == GoldPackSellingState.OpenFastSpringUrlFromDiscount)
            {
                _analytics.HandleEvent(new GiraffeGoldPackFastSpringClickEvent());
                _discountOfferAnalyticsSender.SendPaySelectedDiscountEvent(offerAcceptedEventArgs.Offer, "fastspring");
            }
            if (State == GoldPackSellingState.OpenFastSpringUrl)
            {
                if (offerAcceptedEventArgs.Offer.Type == OfferType.OneYearUpgrade)
                {
                    _analytics.HandleEvent(new GoldPackFastSpringOneYearClickEvent(IsPurchaseFromCustomWatermark));
                }
                else if (offerAcceptedEventArgs.Offer.Type == OfferType.LifetimeUpgrade)
                {
                    _analytics.HandleEvent(new GoldPackFastSpringUnlimitedClickEvent(IsPurchaseFromCustomWatermark));
                }
                _offerAnalyticsSender.SendPaySelectedEvent(offerAcceptedEventArgs.Offer, "fastspring");
            }

            // Follows the same labelling rule as the PayPal event, with FS as the provider label.
            ClickPaymentButtonEvent clickPaymentButtonEvent = State == GoldPackSellingState.OpenFastSpringUrlFromDiscount
                ? new ClickPaymentButtonEvent("Giraffe Gold Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString())
                : new ClickPaymentButtonEvent("Gold Pack", "FS", offerAcceptedEventArgs.Offer.Type.ToString());
            _analytics.HandleEvent(clickPaymentButtonEvent);
        }
    }
}
