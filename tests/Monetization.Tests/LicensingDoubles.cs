using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common.DravotoDialogs;
using Common.Interfaces;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Common.Tools.Web;
using Microsoft.Win32;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Payments.Stripe;
using Monetization.Services;

namespace Monetization.Tests
{
    /// <summary>
    /// The host's registry access: a unique subkey of the current user's registry (emulated in
    /// files under Mono), deleted again on Dispose.
    /// </summary>
    public sealed class TestRegistryKey : IRegedit, IDisposable
    {
        public string Path { get; } = @"Software\MonetizationTests-" + Guid.NewGuid().ToString("N");

        public IRegeditSession OpenSession() => new Session(Registry.CurrentUser.CreateSubKey(Path));

        public IRegeditReadonlySession OpenReadonlySession() => new Session(Registry.CurrentUser.OpenSubKey(Path));

        public string RawValue(string name) => Registry.CurrentUser.OpenSubKey(Path)?.GetValue(name) as string;

        public void Dispose() => Registry.CurrentUser.DeleteSubKeyTree(Path, false);

        private sealed class Session : IRegeditSession
        {
            private readonly RegistryKey _key;

            public Session(RegistryKey key)
            {
                _key = key;
            }

            public string GetValue(string name, string defaultValue) => _key?.GetValue(name) as string ?? defaultValue;

            public void SetValue(string name, string value) => _key.SetValue(name, value);

            public void Dispose() => _key?.Dispose();
        }
    }

    /// <summary>
    /// A registry that cannot be opened.
    /// </summary>
    public class FailingRegedit : IRegedit
    {
        public IRegeditSession OpenSession() => throw new UnauthorizedAccessException();

        public IRegeditReadonlySession OpenReadonlySession() => throw new UnauthorizedAccessException();
    }

    /// <summary>
    /// Licence checker of the tests: only its one key is valid (unless marked as activated on
    /// another PC); Revoke stops accepting it and raises LicenseInvalid.
    /// </summary>
    public class TestLicenseChecker : ILicenseChecker
    {
        private string _validKey;

        public TestLicenseChecker(string validKey)
        {
            _validKey = validKey;
        }

        public bool ActivatedOnOtherPc { get; set; }

        public event EventHandler LicenseInvalid;

        public KeyValidationResult CheckKey(string key, bool fullValidation)
        {
            var valid = key != null && key == _validKey;
            return new KeyValidationResult(valid, false, key, false, false, false)
            {
                IsKeyActivatedOnOtherPc = valid && ActivatedOnOtherPc
            };
        }

        public void Revoke()
        {
            _validKey = null;
            LicenseInvalid?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Records the dialogs it is asked to show.
    /// </summary>
    public class RecordingDialogShower : IDravotoDialogShower
    {
        public List<Tuple<string, string, DravotoDialogIcon>> Shown { get; } = new List<Tuple<string, string, DravotoDialogIcon>>();

        public void Show(string title, string text, DravotoDialogIcon icon) => Shown.Add(Tuple.Create(title, text, icon));
    }

    /// <summary>
    /// Answers every GET with a fixed body, or throws as an unreachable server does.
    /// </summary>
    public class FixedWebClient : IWebClient
    {
        private readonly string _body;

        public FixedWebClient(string body)
        {
            _body = body;
        }

        public List<Uri> Requests { get; } = new List<Uri>();

        public string GetString(Uri uri)
        {
            Requests.Add(uri);
            if (_body == null)
            {
                throw new System.Net.WebException("The remote name could not be resolved");
            }
            return _body;
        }
    }

    /// <summary>
    /// Billing of the tests' own that approves every card (the stand-in never does).
    /// </summary>
    public class ApprovingStripePayments : IStripePayments
    {
        public Task<StripePaymentResult> Pay(IOffer offer, Customer customer) =>
            Task.FromResult(new StripePaymentResult(StripeOperationStatus.Success, null));
    }

    /// <summary>
    /// A clock the test sets.
    /// </summary>
    public class TestClock : ICurrentTimeProvider
    {
        public DateTime Now { get; set; } = new DateTime(2024, 5, 1, 12, 0, 0);

        public DateTime GetCurrentDateTime() => Now;
    }

    /// <summary>
    /// Keeps the action it was started with; the test ticks it by hand.
    /// </summary>
    public class ManualScheduler : IPeriodicScheduler
    {
        public Action Tick { get; private set; }
        public bool Running { get; private set; }

        public void Start(TimeSpan interval, Action action)
        {
            Tick = action;
            Running = true;
        }

        public void Stop() => Running = false;
    }

    /// <summary>
    /// Presenter and analytics sender of the paid-functionality popup in one, logging both in order.
    /// </summary>
    public class RecordingPresenter : IPresenter, IPaidFunctionalityAttentionPopupAnalyticsSender
    {
        public List<string> Log { get; } = new List<string>();

        public event EventHandler PopupShown;

        public void RaisePopupShown() => PopupShown?.Invoke(this, EventArgs.Empty);

        public void Close() => Log.Add("close");
        public void SendShowPopupEvent() => Log.Add("show event");
        public void SendClosePopupEvent() => Log.Add("close event");
        public void SendRemoveBrandingClickEvent() => Log.Add("remove branding event");
        public void SendContinueClickEvent() => Log.Add("continue event");
    }

    /// <summary>
    /// Bounded waits for work that finishes on other threads.
    /// </summary>
    public static class Wait
    {
        /// <summary>
        /// Polls until the condition holds or the timeout passes; returns the last answer.
        /// </summary>
        public static bool Until(Func<bool> condition, int timeoutMs = 5000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                {
                    return false;
                }
                Thread.Sleep(10);
            }
            return true;
        }
    }
}
