/*
 * Supplies the host-side pieces the monetization library is given in the example: fixed prices,
 * console-printing services, a current-user registry store and a console navigator. HostServices
 * answers several small interfaces and keeps payment parameters in one dictionary across calls.
 * RegistryRegedit hands out sessions over a single subkey, and each session owns its RegistryKey
 * until disposed. ConsoleNavigator remembers the last pack window it was sent and reprints it
 * whenever that window's Title changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Common.Services;
using Common.Tools;
using Common.Tools.License;
using Common.Tools.Web;
using Microsoft.Win32;
using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;
using Monetization.Services;
using Monetization.ViewModels;

namespace Example
{
    /// <summary>
    /// Prices fixed in the example.
    /// </summary>
    public class Prices : ISubscriptionPricesProvider, ICrossedOutSubscriptionPricesProvider, IDiscountPriceProvider
    {
        /// <summary>
        /// Each getter returns a constant, so every call yields the same value and no call order
        /// matters.
        /// </summary>
        public double GetShortPeriodPrice() => 4.95;
        public double GetInitialShortPeriodPrice() => 0.95;
        public double GetLongPeriodPrice() => 9.95;
        public double GetInitialLongPeriodPrice() => 1.95;
        public double GetUnlimitedPeriodPrice() => 39.95;
        public int GetLongPeriodLength() => 1;
        public string GetLongPeriodUnit() => "M";
        public double GetCrossedOutShortPeriodPrice() => 9.95;
        public double GetCrossedOutLongPeriodPrice() => 19.95;
        public double GetCrossedOutUnlimitedPeriodPrice() => 79.95;
        public double GetDiscountPrice() => 19.95;
        public int GetDiscount() => 50;
    }

    /// <summary>
    /// The host's smaller services: a synchronous executor, a URL opener and statistics sender
    /// and referral page that print, the production environment and the payment parameters.
    /// </summary>
    public class HostServices : IExecutor, IUrlOpener, IEnvironmentProvider, IKeyActivationStatisticsSender,
        IReferralSystemService, IPaymentParametersBuilder
    {
        /// <summary>
        /// Holds the additional payment parameters by name for the life of this instance; the three
        /// parameter methods below read and change it.
        /// </summary>
        private readonly Dictionary<string, string> _paymentParameters = new Dictionary<string, string>();

        /// <summary>
        /// Runs the action at once on the calling thread, so the caller continues only after it
        /// returns, and any exception reaches the caller.
        /// </summary>
        public void Execute(Action action) => action();
        public void OpenUrl(Uri url) => Console.WriteLine("  [browser] " + url);
        public ApplicationEnvironment GetEnvironment() => ApplicationEnvironment.Production;
        public void SendKeyActivation(string key) => Console.WriteLine("  [statistics] key activated: " + key);
        public void NavigateToReferralPage() => Console.WriteLine("  [browser] referral page");
        /// <summary>
        /// The indexer adds or overwrites, so setting a name twice keeps only the last value;
        /// removing a name that is absent just returns false.
        /// </summary>
        public void SetAdditionalParameter(string name, string value) => _paymentParameters[name] = value;
        public void RemoveAdditionalParameter(string name) => _paymentParameters.Remove(name);
        public bool IsExistsAdditionalParameter(string name) => _paymentParameters.ContainsKey(name);
    }

    /// <summary>
    /// The host's registry: a subkey of the current user's registry.
    /// </summary>
    public class RegistryRegedit : IRegedit
    {
        private const string Path = @"Software\MonetizationExample";

        /// <summary>
        /// CreateSubKey opens the subkey writable and creates it if it is missing; OpenSubKey opens
        /// it read-only and returns null when the subkey does not exist yet.
        /// </summary>
        public IRegeditSession OpenSession() => new Session(Registry.CurrentUser.CreateSubKey(Path));
        public IRegeditReadonlySession OpenReadonlySession() => new Session(Registry.CurrentUser.OpenSubKey(Path));

        private sealed class Session : IRegeditSession
        {
            private readonly RegistryKey _key;

            public Session(RegistryKey key)
            {
                _key = key;
            }

            /// <summary>
            /// A null key or a value that is missing or not a string both yield defaultValue;
            /// before the first write, the read-only session's key is null and every read returns
            /// the default.
            /// </summary>
            public string GetValue(string name, string defaultValue) => _key?.GetValue(name) as string ?? defaultValue;
            public void SetValue(string name, string value) => _key.SetValue(name, value);
            /// <summary>
            /// The session owns the key handle it was given, so disposing the session closes it;
            /// the null check covers the read-only case.
            /// </summary>
            public void Dispose() => _key?.Dispose();
        }
    }

    /// <summary>
    /// A console in place of the windows: prints the pack sale window it is asked to show, and
    /// again whenever the window switches to another part (offer, discount offer, key entry).
    /// </summary>
    public class ConsoleNavigator : INavigator
    {
        public IPackStateViewModel Window { get; private set; }

        /// <summary>
        /// Only IPackStateViewModel instances are tracked, and other view models or a repeat of the
        /// current window are ignored, so each new window gets the Title handler once and is
        /// printed once here.
        /// </summary>
        public void NavigateTo(object viewModel)
        {
            var window = viewModel as IPackStateViewModel;
            if (window != null && window != Window)
            {
                Window = window;
                ((INotifyPropertyChanged)window).PropertyChanged += (s, e) =>
                {
                    // Only Title changes trigger a reprint; changes to other properties print
                    // nothing.
                    if (e.PropertyName == nameof(IPackStateViewModel.Title))
                    {
                        Print(window);
                    }
                };
                Print(window);
            }
        }

        public void CloseByInstance(object viewModel) => Console.WriteLine("  [window closed]");

        /// <summary>
        /// Prints only the first visible part, checked in the order offer, discount offer, key
        /// entry; when none is visible, nothing is printed.
        /// </summary>
        public static void Print(IPackStateViewModel window)
        {
            var offer = window.OfferViewModel;
            var discount = window.DiscountOfferViewModel;
            var enterKey = window.EnterKeyViewModel;
            if (offer.IsVisible)
            {
                Console.WriteLine($"  [window] {window.Title}: offer");
                foreach (var o in offer.Offers)
                {
                    // Only a SubscriptionOffer adds a renewal part; the 0.00 format pads to two
                    // decimals, so a price of 5 prints as 5.00.
                    var renewal = o is SubscriptionOffer s ? $", then {s.RenewalPrice:0.00}" : string.Empty;
                    // (*) marks the offer whose type equals SelectedOfferType, and every other
                    // offer shows ( ).
                    Console.WriteLine($"    {(o.Type == offer.SelectedOfferType ? "(*)" : "( )")} {o.Type}: {o.Price:0.00} {o.Currency.ToCurrencyCode()}{renewal} (was {o.CrossedOutPrice:0.00})");
                }
            }
            else if (discount.IsVisible)
            {
                var text = discount.TextProvider;
                Console.WriteLine($"  [window] {window.Title}: discount offer \"{text.PackName}\"");
                Console.WriteLine($"    {text.PackOffer}; {text.OfferText}; {discount.Offer.Type}: {discount.Offer.Price:0.00} {discount.Offer.Currency.ToCurrencyCode()}; {text.TimerText} {discount.CountdownTime}");
            }
            else if (enterKey.IsVisible)
            {
                Console.WriteLine($"  [window] {window.Title}: key entry, key \"{enterKey.Key}\": {enterKey.Text}" +
                    $" (valid: {enterKey.KeyValidationResult.IsKeyValid}, e-mail: {enterKey.KeyValidationResult.IsMail}, accept enabled: {enterKey.EnterKeyCommand.CanExecute(null)})");
            }
        }
    }
}
