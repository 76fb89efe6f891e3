/*
 * Drives the "already have a key" activation window: it opens the key-entry UI, checks each typed
 * key, and on acceptance installs the key, records statistics and analytics, and shows a
 * pack-installed notice. The constructor hands the wizard itself to the UI service as the result
 * handler, so every user action in the window comes back through the IAlreadyHaveKeyResultHandler
 * methods below. The only mutable state it touches is on collaborators: the text provider's
 * PackName is updated while the user types, and the validation result is changed before the UI
 * shows it.
 */
using System.Linq;
using Analytics;
using Analytics.Events;
using Analytics.Events.FVC;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Common.Tools.LicenseValidation;
using Monetization.ResultHandlers;
using Monetization.Services;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackInstalled;

namespace Monetization.Wizards
{
    public class AlreadyHaveKeyWizard : IAlreadyHaveKeyWizard, IAlreadyHaveKeyResultHandler, IAlreadyHaveKeyWizardSpy
    {
        #region Spy

        /// <summary>
        /// Exposes the UI service through its spy interface. The cast is explicit, so this getter
        /// throws InvalidCastException if the injected service does not also implement
        /// IAlreadyHaveKeyUiServiceSpy.
        /// </summary>
        public IAlreadyHaveKeyUiServiceSpy AlreadyHaveKeyUiService => (IAlreadyHaveKeyUiServiceSpy)_uiService;

        #endregion

        #region Ctors

        /// <summary>
        /// Leaves _lastKeyActivationInfoSetter null. A wizard built this way skips recording the
        /// last activation time when a key is accepted.
        /// </summary>
        public AlreadyHaveKeyWizard(IAlreadyHaveKeyUiService uiService,
            ILicenseKeySetter licenseKeySetter,
            ILicenseChecker licenseChecker,
            ICompositeValidator compositeValidator,
            IActivatedKeysProvider activatedKeysProvider,
            IApplicationShortNameProvider applicationShortNameProvider,
            IAlreadyHaveKeyTextProvider textProvider,
            INotifyDialogShowerFactory notifyDialogShowerFactory,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IReactivateKeyService reactivateKeyService)
        {
            _uiService = uiService;
            _licenseKeySetter = licenseKeySetter;
            _licenseChecker = licenseChecker;
            _compositeValidator = compositeValidator;
            _activatedKeysProvider = activatedKeysProvider;
            _applicationShortNameProvider = applicationShortNameProvider;
            _textProvider = textProvider;
            _notifyDialogShowerFactory = notifyDialogShowerFactory;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            // Registers the text provider and this wizard with the view model, so key changes,
            // accept, cancel and reactivate in the window call back into this instance.
            _uiService.InitializeViewModel(_textProvider, this);
            _analytics = analytics;
            _reactivateKeyService = reactivateKeyService;
        }

        /// <summary>
        /// Chains to the shorter constructor and then adds the setter that HandleEnteredKeyAccept
        /// uses to record when a key was activated.
        /// </summary>
        public AlreadyHaveKeyWizard(IAlreadyHaveKeyUiService uiService,
            ILicenseKeySetter licenseKeySetter,
            ILicenseChecker licenseChecker,
            ICompositeValidator compositeValidator,
            IActivatedKeysProvider activatedKeysProvider,
            IApplicationShortNameProvider applicationShortNameProvider,
            IAlreadyHaveKeyTextProvider textProvider,
            INotifyDialogShowerFactory notifyDialogShowerFactory,
            IKeyActivationStatisticsSender keyActivationStatisticsSender,
            IAnalytics analytics,
            IReactivateKeyService reactivateKeyService,
            ILastKeyActivationInfoSetter lastKeyActivationInfoSetter) : this(uiService, licenseKeySetter, licenseChecker, compositeValidator, activatedKeysProvider, applicationShortNameProvider, textProvider, notifyDialogShowerFactory, keyActivationStatisticsSender, analytics, reactivateKeyService)
        {
            _lastKeyActivationInfoSetter = lastKeyActivationInfoSetter;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Logs the toolbar button click, tagged with the application short name, before the
        /// key-entry window is shown.
        /// </summary>
        public void Start()
        {
            _analytics.HandleEvent(new ToolbarActivateKeyButtonClickedEvent(_applicationShortNameProvider.GetApplicationShortName()));
            _uiService.ShowEnterKey();
        }

        #endregion

        #region IAlreadyHaveKeyResultHandler

        /// <summary>
        /// Runs on each change to the typed key. It validates the key, shares the result with the
        /// reactivation service, and enriches the result only for keys that pass every check. For
        /// example, a valid key that is flagged as activated on another PC skips the pack-name
        /// lookup and the activated-on-this-PC check, but it is still passed to the UI.
        /// </summary>
        public void HandleKeyChanged(string key)
        {
            var keyValidationResult = _licenseChecker.CheckKey(key, true);
            // The reactivation service receives every result, valid or not, so it can react to
            // keys that are already used elsewhere.
            _reactivateKeyService.HandleKeyValidationResult(keyValidationResult);
            // All four conditions must hold. A blacklisted, mail-type or elsewhere-activated key
            // keeps the flags the checker set.
            if (keyValidationResult.IsKeyValid && !keyValidationResult.IsKeyBlackListed && !keyValidationResult.IsKeyActivatedOnOtherPc && !keyValidationResult.IsMail)
            {
                // Looks up the name from the key stored in the validation result rather than the
                // raw typed string. It is set on the shared text provider before the result is
                // applied, so the name is in place when the UI reads the provider.
                _textProvider.PackName = _compositeValidator.GetNameOfSuitableValidator(keyValidationResult.Key);
                // Membership uses the sequence's default equality, so the typed string must match
                // a stored activated key exactly to be marked as activated on this PC.
                if (_activatedKeysProvider.GetActivatedKeys().Contains(key))
                {
                    keyValidationResult.IsKeyActivatedOnThisPc = true;
                }
            }
            // Runs for every key, including invalid ones, so the UI always reflects the latest
            // check.
            _uiService.ApplyKeyValidationResult(keyValidationResult);
        }

        /// <summary>
        /// Completes activation in a fixed order. The key is stored and its pack name resolved,
        /// analytics and statistics are sent, the activation time is recorded, the entry window is
        /// closed, and then the pack-installed dialog is shown, built from the name resolved here.
        /// </summary>
        public void HandleEnteredKeyAccept(string key)
        {
            _licenseKeySetter.SetLicenseKey(key);
            var nameOfSuitableValidator = _compositeValidator.GetNameOfSuitableValidator(key);
            _analytics.HandleEvent(new LicenseKeyActivatedInCommonActivationWindowEvent(_applicationShortNameProvider.GetApplicationShortName()));
            _keyActivationStatisticsSender.SendKeyActivation(key);
            // Null-conditional because only the longer constructor supplies this setter.
            _lastKeyActivationInfoSetter?.SetLastKeyActivationTime();
            _uiService.CloseEnterKey();
            _notifyDialogShowerFactory.CreateNotifyDialogShower(new PackInstalledTextProvider(nameOfSuitableValidator)).Show();
        }

        /// <summary>
        /// Only reports that the window was closed. It does not close any UI itself.
        /// </summary>
        public void HandleCancel()
        {
            _analytics.HandleEvent(new CommonActivationWindowClosedEvent(_applicationShortNameProvider.GetApplicationShortName()));
        }

        /// <summary>
        /// Stores the key and sends activation statistics only when the reactivation service
        /// reports success. Otherwise the window stays open. Unlike a normal accept, this path
        /// sends no analytics event, records no activation time and shows no pack-installed dialog.
        /// </summary>
        public void HandleReactivateKey(string key)
        {
            if(_reactivateKeyService.TryReactivateKey(key))
            {
                _licenseKeySetter.SetLicenseKey(key);
                _keyActivationStatisticsSender.SendKeyActivation(key);
                _uiService.CloseEnterKey();
            }
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Optional. It is null when the wizard is built with the shorter constructor.
        /// </summary>
        private readonly ILastKeyActivationInfoSetter _lastKeyActivationInfoSetter;
        private readonly IAlreadyHaveKeyUiService _uiService;
        private readonly ILicenseKeySetter _licenseKeySetter;
        private readonly ILicenseChecker _licenseChecker;
        private readonly ICompositeValidator _compositeValidator;
        private readonly IActivatedKeysProvider _activatedKeysProvider;
        private readonly IApplicationShortNameProvider _applicationShortNameProvider;
        private readonly IAlreadyHaveKeyTextProvider _textProvider;
        private readonly INotifyDialogShowerFactory _notifyDialogShowerFactory;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly IAnalytics _analytics;
        private readonly IReactivateKeyService _reactivateKeyService;

        #endregion
    }
}
