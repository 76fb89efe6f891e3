/*
 * Builds AlreadyHaveKeyWizard instances for the common activation window. The constructors capture
 * the shared services once. Each CreateInstance call then gives a new wizard its own
 * AlreadyHaveKeyUiService over the shared navigator, plus a text provider requested for the
 * CommonActivationWindow type. The optional last-activation setter is passed through unchanged, so
 * its presence in the factory decides whether accepted keys record an activation time.
 */
using Analytics;
using Analytics.Events.FAC;
using Common.Models;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Common.Tools.LicenseValidation;
using Monetization.Services;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;

namespace Monetization.Wizards
{
    /// <summary> 
    /// Factory for <see cref="AlreadyHaveKeyWizard"/>.
    /// </summary>
    public class AlreadyHaveKeyWizardFactory : IAlreadyHaveKeyWizardFactory
    {
        #region Ctors
        
        /// <summary>
        /// Leaves _lastKeyActivationInfoSetter null. Wizards created by a factory built this way do
        /// not record the last key activation time.
        /// </summary>
        public AlreadyHaveKeyWizardFactory(INavigator navigator, IAnalytics analytics, IReactivateKeyService reactivateKeyService, IKeyActivationStatisticsSender keyActivationStatisticsSender, ILicenseChecker licenseChecker, ILicenseKeySetter licenseKeySetter, IActivatedKeysProvider activatedKeysProvider, ICompositeValidator validator, IApplicationShortNameProvider applicationShortNameProvider, IAlreadyHaveKeyTextProvidersFactory alreadyHaveKeyTextProvidersFactory, INotifyDialogShowerFactory notifyDialogShowerFactory)
        {
            _navigator = navigator;
            _analytics = analytics;
            _reactivateKeyService = reactivateKeyService;
            _keyActivationStatisticsSender = keyActivationStatisticsSender;
            _licenseChecker = licenseChecker;
            _licenseKeySetter = licenseKeySetter;
            _activatedKeysProvider = activatedKeysProvider;
            _validator = validator;
            _applicationShortNameProvider = applicationShortNameProvider;
            _alreadyHaveKeyTextProvidersFactory = alreadyHaveKeyTextProvidersFactory;
            _notifyDialogShowerFactory = notifyDialogShowerFactory;
        }

        /// <summary>
        /// Chains to the shorter constructor and keeps the activation-time setter, which is
        /// forwarded to every wizard this factory creates.
        /// </summary>
        public AlreadyHaveKeyWizardFactory(INavigator navigator, IAnalytics analytics, IReactivateKeyService reactivateKeyService, IKeyActivationStatisticsSender keyActivationStatisticsSender, ILicenseChecker licenseChecker, ILicenseKeySetter licenseKeySetter, IActivatedKeysProvider activatedKeysProvider, ICompositeValidator validator, IApplicationShortNameProvider applicationShortNameProvider, IAlreadyHaveKeyTextProvidersFactory alreadyHaveKeyTextProvidersFactory, INotifyDialogShowerFactory notifyDialogShowerFactory,
            ILastKeyActivationInfoSetter lastKeyActivationInfoSetter) : this(navigator, analytics, reactivateKeyService, keyActivationStatisticsSender, licenseChecker, licenseKeySetter, activatedKeysProvider, validator, applicationShortNameProvider, alreadyHaveKeyTextProvidersFactory, notifyDialogShowerFactory)
        {
            _lastKeyActivationInfoSetter = lastKeyActivationInfoSetter;
        }

        #endregion

        #region IAlreadyHaveKeyWizardFactory

        /// <summary>
        /// Each call creates a new UI service, so wizards from the same factory do not share window
        /// state. The license, validation, statistics, analytics and reactivation services are
        /// shared across all of them.
        /// </summary>
        public IAlreadyHaveKeyWizard CreateInstance()
        {
            // The text-provider type chooses the wording for the common activation window. The
            // wizard later writes PackName onto this object as keys are typed.
            var textProvider = _alreadyHaveKeyTextProvidersFactory.Create(AlreadyHaveKeyTextProviderType.CommonActivationWindow);

            // Always uses the twelve-argument wizard constructor. If the factory's setter is null,
            // that null is passed along, and the wizard's null-conditional call skips the
            // activation-time step.
            return new AlreadyHaveKeyWizard(new AlreadyHaveKeyUiService(_navigator), _licenseKeySetter, _licenseChecker, _validator, _activatedKeysProvider, _applicationShortNameProvider, textProvider, _notifyDialogShowerFactory, _keyActivationStatisticsSender, _analytics, _reactivateKeyService, _lastKeyActivationInfoSetter);
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Null unless the longer constructor was used.
        /// </summary>
        private readonly ILastKeyActivationInfoSetter _lastKeyActivationInfoSetter;
        private readonly INavigator _navigator;
        private readonly IAnalytics _analytics;
        private readonly IReactivateKeyService _reactivateKeyService;
        private readonly IKeyActivationStatisticsSender _keyActivationStatisticsSender;
        private readonly ILicenseChecker _licenseChecker;
        private readonly ILicenseKeySetter _licenseKeySetter;
        private readonly IActivatedKeysProvider _activatedKeysProvider;
        /// <summary>
        /// Injected as the validator but passed to the wizard as its composite validator, which
        /// resolves the pack name for a key.
        /// </summary>
        private readonly ICompositeValidator _validator;
        private readonly INotifyDialogShowerFactory _notifyDialogShowerFactory;
        private readonly IApplicationShortNameProvider _applicationShortNameProvider;
        private readonly IAlreadyHaveKeyTextProvidersFactory _alreadyHaveKeyTextProvidersFactory;

        #endregion
    }
}
