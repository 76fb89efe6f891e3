/*
 * Supplies the special wizards' factories over a WizardHost, and itself serves as the host
 * services those wizards need beyond the WizardHost's. The factories receive this object for key
 * texts, notify dialogs, exit offer events, key validation, activated keys, license checks and
 * gifts. Every such callback therefore lands in its public lists and counters, where tests read
 * them. Each factory method builds a new factory on each call, while the WizardHost fakes are
 * shared by all of them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Analytics;
using Common.DravotoDialogs;
using Common.Tools.License;
using Common.Tools.LicenseValidation;
using Monetization.Model;
using Monetization.Model.FVC;
using Monetization.Payments;
using Monetization.Services;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Services.TextProviders.PackInstalled;
using Monetization.Wizards;
using Monetization.Wizards.Downloader;

namespace Monetization.Tests
{
    /// <summary>
    /// The host's side of the special wizards (super sale, one-click, exit offer, premium,
    /// infinite, already-have-key), built over a WizardHost: their factories as a host creates
    /// them, and the few host services only these wizards take.
    /// </summary>
    public sealed class SpecialWizardHost : IAlreadyHaveKeyTextProvidersFactory, INotifyDialogShowerFactory, IExitOfferEventsFactory,
        ICompositeValidator, IActivatedKeysProvider, ILicenseManager, IGift
    {
        /// <summary>
        /// Name the validator lookup reports for WizardHost.Key; SpecialWizardTests checks that the
        /// installed notice text contains it.
        /// </summary>
        public const string PackName = "Gold Pack";

        public SpecialWizardHost(WizardHost host)
        {
            H = host;
        }

        public WizardHost H { get; }
        /// <summary>
        /// Returned as is by GetActivatedKeys; a test adds WizardHost.Key here so the key validates
        /// as already activated on this PC.
        /// </summary>
        public List<string> ActivatedKeys { get; } = new List<string>();
        /// <summary>
        /// One entry per Show of a notice dialog, holding the text provider the dialog was created
        /// with.
        /// </summary>
        public List<IPackInstalledTextProvider> PackInstalledNotices { get; } = new List<IPackInstalledTextProvider>();
        /// <summary>
        /// Tests may preset this before a sale; Obtain turns it on.
        /// </summary>
        public bool IsObtained { get; set; }
        /// <summary>
        /// Counts Obtain calls; unlike IsObtained it cannot be preset.
        /// </summary>
        public int GiftsObtained { get; private set; }

        /// <summary>
        /// The packs set model receives this host three times plus the host's prices; the factory
        /// gets the invariant culture.
        /// </summary>
        public SuperSalePackSellingWizardFactory SuperSale() => new SuperSalePackSellingWizardFactory(H.Pack, H.Navigator, H.KeyTexts, this,
            H.Checker, H.SuccessDialog, H.Executor, H.Services, H.Analytics, H.Prices, H.PayPal, H.FastSpring, H.InApp, H.Services,
            H.InAppCompatibility, H.Offers, H.Currency, H.PackAnalytics, new SuperSalePacksSetModel(this, this, this, H.Prices),
            CultureInfo.InvariantCulture);

        /// <summary>
        /// Same arguments as the SuperSpeed case in SellingWizards, except that this host fills the
        /// sixth position and the host's in-app compatibility checker is always used.
        /// </summary>
        public SuperSpeedPackSellingWizardFactory SuperSpeed() => new SuperSpeedPackSellingWizardFactory(H.Pack, H.Navigator, H.Prices,
            H.Currency, H.KeyTexts, this, H.Checker, H.SuccessDialog, H.Executor, H.Services, H.Analytics, H.PayPal, H.FastSpring,
            H.InApp, H.Stripe, H.InAppCompatibility, H.Services, H.Services, H.Offers, null, null, H.Design, H.PackAnalytics, H.PackAnalytics);

        /// <summary>
        /// fvd picks the FVD exit offer with the premium unlimited product, which ignores inApp and
        /// inAppCompatibility. For FVC, either argument left null falls back to the host's in-app
        /// payment system or checker. The first branch is cast so both branches of the conditional
        /// share the interface type.
        /// </summary>
        public IPackThroughExitOfferSellingWizardFactory Exit(bool fvd, IPaymentSystem inApp = null,
            ICompatibilityChecker inAppCompatibility = null) => fvd
            ? (IPackThroughExitOfferSellingWizardFactory)new FvdPackThroughExitOfferSellingWizardFactory(H.Pack,
                Products.DravotoVideoDownloaderPremiumPackUnlimited, H.Analytics, H.Navigator, H.Prices, H.Currency, H.KeyTexts, H.Checker,
                H.SuccessDialog, H.Executor, H.Services, H.PayPal, H.FastSpring, H.Services, this)
            : new FvcPackThroughExitOfferSellingWizardFactory(H.Pack, H.Analytics, H.Navigator, H.Prices, H.Currency, H.KeyTexts,
                H.Checker, H.SuccessDialog, H.Executor, H.Services, H.PayPal, H.FastSpring, inApp ?? H.InApp, H.Stripe,
                inAppCompatibility ?? H.InAppCompatibility, H.Services, H.Offers, this);

        /// <summary>
        /// Both branches take the same host parts in the same order and differ only in the factory
        /// and its form and feature text providers; each gets a new countdown.
        /// </summary>
        public IPremiumPackSellingWizardFactory Premium(bool removeBranding) => removeBranding
            ? (IPremiumPackSellingWizardFactory)new FvdRemoveBrandingPackSellingWizardFactory(H.Pack, H.Navigator, H.Currency, H.KeyTexts,
                H.Checker, H.SuccessDialog, H.Executor, H.Services, H.PayPal, H.FastSpring, new FvdRemoveBrandingPackFormsTextProvider(),
                new RemoveBrandingPackFeaturesTextProvider(), H.Services, H.Services, this, H.Analytics, H.Services,
                new FvdPackOffersFactory(H.Currency), H.Prices, H.Prices, Countdown())
            : new PremiumPackSellingWizardFactory(H.Pack, H.Navigator, H.Currency, H.KeyTexts, H.Checker, H.SuccessDialog, H.Executor,
                H.Services, H.PayPal, H.FastSpring, new PremiumPackFormsTextProvider(), new PremiumPackFeaturesTextProvider(), H.Services,
                H.Services, this, H.Analytics, H.Services, new FvdPackOffersFactory(H.Currency), H.Prices, H.Prices, Countdown());

        /// <summary>
        /// The FastSpring payment system is a parameter, so a test can pass either the host's fake
        /// or a browser payment system that opens store links.
        /// </summary>
        public InfinitePackSellingWizardFactory Infinite(IPaymentSystem fastSpring) => new InfinitePackSellingWizardFactory(H.Pack,
            H.Navigator, H.Prices, H.KeyTexts, H.Checker, H.SuccessDialog, H.Executor, H.Services, H.PayPal, fastSpring, H.Analytics);

        /// <summary>
        /// This host fills four of the parameters, so key texts, key validation, activated keys and
        /// notices all come back to it.
        /// </summary>
        public AlreadyHaveKeyWizardFactory AlreadyHaveKey() => new AlreadyHaveKeyWizardFactory(H.Navigator, H.Analytics, H.Services,
            H.Services, H.Checker, new PackLicenseKeySetter(H.Pack), this, this, new FvcApplicationShortNameProvider(), this, this);

        /// <summary>
        /// A new model per call, so no two wizards share a countdown; each runs for 15 minutes.
        /// </summary>
        private static CountdownModel Countdown() => new CountdownModel(new ManualTimer(), TimeSpan.FromMinutes(15));

        /// <summary>
        /// The type is ignored: every already-have-key window gets the same fixed texts, one per
        /// outcome, which tests compare with the window's Text.
        /// </summary>
        public IAlreadyHaveKeyTextProvider Create(AlreadyHaveKeyTextProviderType type) => new AlreadyHaveKeyTextProvider("Activate",
            "Type your key", "%PackName% is yours", "Illegal key", "Activated on another PC", "Already on this PC", "Try again",
            "Key or e-mail", "Expired");

        /// <summary>
        /// Show on the returned dialog only records textProvider in PackInstalledNotices.
        /// </summary>
        public INotifyDialogShower CreateNotifyDialogShower(IPackInstalledTextProvider textProvider) => new Notice(this, textProvider);

        /// <summary>
        /// Each exit offer event is a Named event; tests compare these names, in order, with the
        /// recorded analytics.
        /// </summary>
        public IEvent CreateKingLevelOpenedEvent() => new Named("KingLevelOpened");
        public IEvent CreateKingLevelClosedEvent() => new Named("KingLevelClosed");
        public IEvent CreateKingLevelPayPalUnlimitedClickEvent() => new Named("KingLevelPayPal");
        public IEvent CreateKingLevelFastSpringUnlimitedClickEvent() => new Named("KingLevelFastSpring");

        /// <summary>
        /// Only WizardHost.Key gets a validator name; any other key gets null and is rejected by
        /// the already-have-key window.
        /// </summary>
        public string GetNameOfSuitableValidator(string key) => key == WizardHost.Key ? PackName : null;
        public IEnumerable<string> GetActivatedKeys() => ActivatedKeys;
        /// <summary>
        /// Always reports the license as not valid.
        /// </summary>
        public bool EnsureLicenseIsValid() => false;

        /// <summary>
        /// Marks the gift as obtained and counts the call, so a second gift would show up as 2 in
        /// GiftsObtained.
        /// </summary>
        public void Obtain()
        {
            IsObtained = true;
            GiftsObtained++;
        }

        /// <summary>
        /// Notify dialog that records its text provider on the host instead of displaying anything.
        /// </summary>
        private sealed class Notice : INotifyDialogShower
        {
            private readonly SpecialWizardHost _host;
            private readonly IPackInstalledTextProvider _texts;

            public Notice(SpecialWizardHost host, IPackInstalledTextProvider texts)
            {
                _host = host;
                _texts = texts;
            }

            public void Show() => _host.PackInstalledNotices.Add(_texts);
        }

        private sealed class Named : IEvent
        {
            public Named(string name)
            {
                Name = name;
            }

            public string Name { get; }
            /// <summary>
            /// Always empty; each event has its own dictionary.
            /// </summary>
            public IReadOnlyDictionary<string, object> Parameters { get; } = new Dictionary<string, object>();
        }
    }
}
