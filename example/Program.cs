/*
 * Wires the host services into the Gold Pack selling wizard, then drives it as a scripted user and
 * prints each window state through ConsoleNavigator. Every step acts on the window object the
 * navigator captured when the wizard started. The steps therefore depend on Start having navigated
 * to that window, and on their order: pay by PayPal, go back and pay by card, go back and close,
 * enter a key and then an e-mail address, close.
 */
using System;
using System.Net.Http;
using System.Timers;
using Common.Tools;
using Monetization.Model;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Services.DesignProviders;
using Monetization.Services.Giraffe;
using Monetization.Services.ReactivateKey;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackInstalled;
using Monetization.ViewModels;
using Monetization.Wizards;
using Monetization.Wizards.GoldPack;
using Stubs;

namespace Example
{
    /// <summary>
    /// The host's part: creates the Gold pack selling wizard, then acts as a user would and prints
    /// what each step shows.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var host = new HostServices();
            var navigator = new ConsoleNavigator();
            var analytics = new PrintingAnalytics();
            var checker = new RefusingLicenseChecker();
            var prices = new Prices();
            // The host's choice: the US store when the geo-IP lookup names no country.
            var country = GeoIpDataGetter.Instance.CurrentCountry;
            // Both null and empty count as no country, so an empty lookup result becomes US; the
            // resulting code goes to the currency provider and to the card link generator.
            country = string.IsNullOrEmpty(country) ? "US" : country;
            var currency = new OfferCurrencyProvider(country);
            var payPal = new BrowserPaymentSystem(new PayPalLinkGenerator(host, analytics,
                new HttpClient(new PayPalLinkServerHandler()), "en", prices), host);
            var card = new BrowserPaymentSystem(new FvcFastSpringLinkGenerator(country, null,
                new DirectContextualCommerceUriProvider(host)), host);
            var packAnalytics = PackAnalyticsSender.Create();
            // In-app and Stripe checkouts stay off (the compatibility checker and the Stripe
            // toggle), so their slots take the card payment in the browser.
            var factory = new GoldPackSellingWizardFactory(
                new GoldPack(new LicenseStorage(new RegistryRegedit(), "GoldPackKey"), checker),
                navigator, prices, currency, new KeyValidationTextProvider("Thank you, the Gold Pack is activated."),
                checker, new NotifyDialogShowerFactory().CreateNotifyDialogShower(new GoldPackInstalledTextProvider()),
                host, host, analytics, payPal, card, card, card,
                new ReactivateKeyServiceFactory().WithAnalytics(analytics).WithEnvironment(host).Create(),
                host, new FvcGiraffeDisplayCondition(() => true), new AlwaysNotCompatibleCompatibilityChecker(),
                new PackOffersFactory(currency), host,
                new CountdownModel(new TimerWrapper(new Timer(1000)), TimeSpan.FromMinutes(15)),
                new DefaultOfferDesignProvider(), packAnalytics, packAnalytics);
            var wizard = factory.CreateInstance(GoldPackPurchaseFormSource.FromMenu);
            // Subscribed before Start, so a completion during any later step is printed.
            wizard.Completed += () => Console.WriteLine("  [wizard] completed");

            Console.WriteLine($"Country {country}: the user opens the Gold Pack offer");
            wizard.Start();
            // Read right after Start; it stays null unless Start navigated to an
            // IPackStateViewModel, and every later step dereferences it.
            var window = navigator.Window;

            Console.WriteLine("The user selects the lifetime offer and pays by PayPal");
            window.OfferViewModel.SelectedOfferType = OfferType.New;
            window.OfferViewModel.PayPalCommand.Execute(null);

            // The step below casts to the concrete EnterKeyViewModel to reach GetKeyCommand, so a
            // different implementation of the property would throw InvalidCastException.
            Console.WriteLine("The user goes back to the offer (\"get a key\"), selects one week and pays by card");
            ((EnterKeyViewModel)window.EnterKeyViewModel).GetKeyCommand.Execute(null);
            window.OfferViewModel.SelectedOfferType = OfferType.Subscription1Week;
            window.OfferViewModel.FastSpringCommand.Execute(null);

            Console.WriteLine("The user goes back to the offer and closes it");
            ((EnterKeyViewModel)window.EnterKeyViewModel).GetKeyCommand.Execute(null);
            window.CloseCommand.Execute(null);

            Console.WriteLine("The user clicks \"I already have a key\" and types a key, then an e-mail address");
            window.DiscountOfferViewModel.AlreadyHaveKeyCommand.Execute(null);
            window.EnterKeyViewModel.Key = "GOLD-1234-5678-9ABC";
            // The navigator reprints only on Title changes, so an explicit print shows the
            // key-entry state after typing even when Title stays the same.
            ConsoleNavigator.Print(window);
            // An e-mail address in place of a key; the printed e-mail flag comes from
            // KeyValidationResult.IsMail.
            window.EnterKeyViewModel.Key = "user@example.com";
            ConsoleNavigator.Print(window);

            Console.WriteLine("The user closes the window");
            window.CloseCommand.Execute(null);
            // Shows the state the wizard ended in after the final close.
            Console.WriteLine($"Wizard state: {wizard.State}");
        }
    }
}
