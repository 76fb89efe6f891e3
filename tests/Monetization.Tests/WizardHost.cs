using System;
using System.Collections.Generic;
using Common.Features;
using Common.Tools;
using Common.Tools.License;
using Monetization.Model;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.ViewModels;

namespace Monetization.Tests
{
    /// <summary>
    /// The host's side of the selling wizards, as the wizard tests hand it to the factories: a pack
    /// over the registry-backed licence storage, the tests' own licence checker (valid for Key
    /// only), recording payment systems and navigator, and a synchronous executor.
    /// </summary>
    public sealed class WizardHost : IDisposable
    {
        public const string Key = "WIZARD-KEY-0001";

        public TestRegistryKey Registry { get; } = new TestRegistryKey();
        public TestLicenseChecker Checker { get; } = new TestLicenseChecker(Key);
        public RecordingNavigator Navigator { get; } = new RecordingNavigator();
        public CountingDialogShower SuccessDialog { get; } = new CountingDialogShower();
        public SyncExecutor Executor { get; } = new SyncExecutor();
        public RecordingAnalytics Analytics { get; } = new RecordingAnalytics();
        public TestPrices Prices { get; } = new TestPrices();
        public FixedCurrency Currency { get; } = new FixedCurrency();
        public PackOffersFactory Offers { get; }
        public KeyValidationTextProvider KeyTexts { get; } = new KeyValidationTextProvider("Thank you");
        public RecordingPaymentSystem PayPal { get; } = new RecordingPaymentSystem();
        public RecordingPaymentSystem FastSpring { get; } = new RecordingPaymentSystem();
        public RecordingPaymentSystem InApp { get; } = new RecordingPaymentSystem();
        public RecordingPaymentSystem Stripe { get; } = new RecordingPaymentSystem();
        public RecordingHostServices Services { get; } = new RecordingHostServices();
        public DefaultOfferDesignProvider Design { get; } = new DefaultOfferDesignProvider();
        public PackAnalyticsSender PackAnalytics { get; } = PackAnalyticsSender.Create();
        public ICompatibilityChecker InAppCompatibility { get; } = new AlwaysNotCompatibleCompatibilityChecker();
        public BasePack Pack { get; }

        public WizardHost()
        {
            Offers = new PackOffersFactory(Currency);
            Pack = new BasePack(new LicenseStorage(Registry, "PackKey"), Checker);
        }

        /// <summary>
        /// The view model the navigator showed last.
        /// </summary>
        public object Shown => Navigator.Shown[Navigator.Shown.Count - 1];

        /// <summary>
        /// The pack sale container the navigator showed last.
        /// </summary>
        public IPackStateViewModel Container => (IPackStateViewModel)Navigator.Shown.FindLast(v => v is IPackStateViewModel);

        public void Dispose() => Registry.Dispose();
    }

    /// <summary>
    /// Records each payment it is asked to make.
    /// </summary>
    public class RecordingPaymentSystem : IPaymentSystem
    {
        public List<IPaymentInfo> Payments { get; } = new List<IPaymentInfo>();

        public void Pay(IPaymentInfo paymentInfo) => Payments.Add(paymentInfo);
    }

    /// <summary>
    /// The smaller host services: key activation statistics, reactivation, referral page, the
    /// discount display condition and the payment parameters, each recording what it is asked.
    /// </summary>
    public class RecordingHostServices : IKeyActivationStatisticsSender, IReactivateKeyService, IReferralSystemService,
        IBusinessFeature, IPaymentParametersBuilder
    {
        public List<string> ActivatedKeys { get; } = new List<string>();
        public List<KeyValidationResult> ValidationResults { get; } = new List<KeyValidationResult>();
        public Dictionary<string, string> PaymentParameters { get; } = new Dictionary<string, string>();
        public int ReferralPageOpened { get; private set; }
        public bool ShowDiscount { get; set; } = true;
        public bool ReactivationApproved { get; set; }

        public void SendKeyActivation(string key) => ActivatedKeys.Add(key);
        public bool TryReactivateKey(string key) => ReactivationApproved;
        public void HandleKeyValidationResult(KeyValidationResult keyValidationResult) => ValidationResults.Add(keyValidationResult);
        public void NavigateToReferralPage() => ReferralPageOpened++;
        public bool IsApplicable() => ShowDiscount;
        public void SetAdditionalParameter(string name, string value) => PaymentParameters[name] = value;
        public void RemoveAdditionalParameter(string name) => PaymentParameters.Remove(name);
        public bool IsExistsAdditionalParameter(string name) => PaymentParameters.ContainsKey(name);
    }
}
