/*
 * Builds each pack selling wizard the tests exercise and wraps it in a WizardRun, so one test can
 * drive any wizard through the same delegates. Create picks the factory for the requested kind and
 * feeds it the shared fakes of a WizardHost. It then subscribes the run's RaiseCompleted to the
 * wizard's Completed event and passes the wizard's start, open-installed and Initial-state checks
 * to Fill. RecordingPackAnalytics is an offer analytics sender that keeps the offers of
 * pay-selected events and drops the show events.
 */
using System;
using System.Collections.Generic;
using Monetization.Payments;
using Monetization.Services;
using Monetization.Services.AnalyticsSenders;
using Monetization.Wizards;
using Monetization.Wizards.GoldPack;

namespace Monetization.Tests
{
    /// <summary>
    /// The eight pack selling wizards the tests create.
    /// </summary>
    public enum SellingWizard
    {
        Gold,
        Mega,
        MegaEverywhere,
        Mp3,
        Subtitles,
        RemoveBranding,
        SuperSpeed,
        Web
    }

    /// <summary>
    /// The button a test pays with: PayPal, or the card button through FastSpring in the browser
    /// or in-app.
    /// </summary>
    public enum Pay
    {
        PayPal,
        Card,
        InApp
    }

    /// <summary>
    /// One selling wizard as the tests drive it, whatever its own interface: how to start it, how
    /// to open it on an installed pack, whether it is back at Initial, the offers and discount
    /// product it should show, the "from" payment parameter it sets, and how often it raised
    /// Completed.
    /// </summary>
    public class WizardRun
    {
        /// <summary>
        /// Start and ShowInstalled are bound to the same wizard method for every kind except Web,
        /// whose ShowInstalled calls ShowEnterKeyInstalled.
        /// </summary>
        public Action Start { get; set; }
        public Action ShowInstalled { get; set; }
        /// <summary>
        /// Evaluated on each call, so it reads the wizard's current State rather than the state at
        /// creation.
        /// </summary>
        public Func<bool> AtInitial { get; set; }
        public IEnumerable<IOffer> Offers { get; set; }
        /// <summary>
        /// Null for Mega; each other kind names the product its discount offer should carry.
        /// </summary>
        public Products? DiscountProduct { get; set; }
        /// <summary>
        /// Only Gold, Mega, MegaEverywhere and RemoveBranding set this; for the other kinds Fill
        /// leaves it null.
        /// </summary>
        public string FromParameter { get; set; }
        /// <summary>
        /// Fill never sets this, so a test assigns it after Create; while it is null,
        /// RaiseCompleted only counts.
        /// </summary>
        public Action OnCompleted { get; set; }
        /// <summary>
        /// Changed only by RaiseCompleted, so it equals the number of Completed events the wizard
        /// raised since Create subscribed the run.
        /// </summary>
        public int Completed { get; private set; }

        /// <summary>
        /// The count goes up before the callback runs, so a callback that reads Completed already
        /// sees the current event: on the first completion it reads 1.
        /// </summary>
        public void RaiseCompleted()
        {
            Completed++;
            OnCompleted?.Invoke();
        }
    }

    /// <summary>
    /// Creates each wizard through its factory with the host's parts from WizardHost; the in-app
    /// checkout is offered when inApp is set.
    /// </summary>
    public static class SellingWizards
    {
        /// <summary>
        /// Every wizard is built from the same host fakes, so the payments, navigation and
        /// analytics of every kind land in the host's recorders. The source argument only reaches
        /// the Gold factory; the other kinds are created with their own FromMenu source or with
        /// none.
        /// </summary>
        public static WizardRun Create(SellingWizard kind, WizardHost h, bool inApp = false,
            GoldPackPurchaseFormSource source = GoldPackPurchaseFormSource.FromMenu)
        {
            // With inApp set, the CompatibleChecker below answers true to every compatibility
            // check; otherwise the host's own checker decides whether the in-app path is offered.
            var compatibility = inApp ? new CompatibleChecker() : h.InAppCompatibility;
            var run = new WizardRun();
            switch (kind)
            {
                case SellingWizard.Gold:
                    var gold = new GoldPackSellingWizardFactory(h.Pack, h.Navigator, h.Prices, h.Currency, h.KeyTexts, h.Checker,
                        h.SuccessDialog, h.Executor, h.Services, h.Analytics, h.PayPal, h.FastSpring, h.InApp, h.Stripe, h.Services,
                        h.Services, h.Services, compatibility, h.Offers, h.Services, null, h.Design, h.PackAnalytics, h.PackAnalytics)
                        .CreateInstance(source);
                    // Each Completed event of the wizard adds one to run.Completed.
                    gold.Completed += run.RaiseCompleted;
                    return Fill(run, gold.Start, gold.Start, () => gold.State == GoldPackSellingState.Initial,
                        h.Offers.GetGoldPackOffers(h.Prices), Products.GoldPack, "fvc_gold_pack_from");
                case SellingWizard.Mega:
                    var mega = new MegaPackSellingWizardFactory(h.Pack, h.Navigator, h.Prices, h.KeyTexts, h.Checker, h.SuccessDialog,
                        h.Executor, h.Services, h.Analytics, h.PayPal, h.FastSpring, h.InApp, compatibility, h.Services, h.Offers,
                        h.Design, h.PackAnalytics, h.Services).CreateInstance(MegaPackPurchaseFormSource.FromMenu);
                    mega.Completed += run.RaiseCompleted;
                    // The factory result is cast to MegaPackSellingWizard to read State; if the
                    // instance were of another type, calling AtInitial would throw
                    // InvalidCastException.
                    return Fill(run, mega.Start, mega.Start, () => ((MegaPackSellingWizard)mega).State == MegaPackSellingState.Initial,
                        h.Offers.GetMegaPackOffers(h.Prices), null, "fvc_mega_pack_from");
                case SellingWizard.MegaEverywhere:
                    var everywhere = new MegaPackEverywhereSellingWizardFactory(h.Pack, h.Navigator, h.Prices, h.Currency, h.KeyTexts,
                        h.Checker, h.SuccessDialog, h.Executor, h.Services, h.Analytics, h.PayPal, h.FastSpring, h.InApp, compatibility,
                        h.Services, h.Services, h.Offers, null, h.Design, h.PackAnalytics, h.Services, h.PackAnalytics)
                        .CreateInstance(MegaPackPurchaseFormSource.FromMenu);
                    everywhere.Completed += run.RaiseCompleted;
                    // MegaEverywhere shares the "fvc_mega_pack_from" parameter with Mega but
                    // expects a SimpleVideoEditor discount.
                    return Fill(run, everywhere.Start, everywhere.Start,
                        () => ((MegaPackEverywhereSellingWizard)everywhere).State == Packs.MegaPackEverywhereSellingState.Initial,
                        h.Offers.GetMegaPackEverywhereOffers(h.Prices), Products.SimpleVideoEditor, "fvc_mega_pack_from");
                case SellingWizard.Mp3:
                    var mp3 = new Mp3PackSellingWizardFactory(h.Pack, h.Navigator, h.Prices, h.Currency, h.KeyTexts, h.Checker,
                        h.SuccessDialog, h.Executor, h.Services, h.Analytics, h.PayPal, h.FastSpring, h.InApp, compatibility, h.Services,
                        h.Services, h.Services, h.Offers, null, h.Design, h.PackAnalytics, h.PackAnalytics).CreateInstance();
                    mp3.Completed += run.RaiseCompleted;
                    // No from parameter is passed, so FromParameter stays null for this kind.
                    return Fill(run, mp3.Start, mp3.Start, () => mp3.State == Mp3PackSellingState.Initial,
                        h.Offers.GetMp3PackOffers(h.Prices), Products.ColorsOnlyUnlimited);
                case SellingWizard.Subtitles:
                    var subtitles = new SubtitlesPackSellingWizardFactory(h.Pack, h.Navigator, h.Prices, h.Currency, h.KeyTexts,
                        h.Checker, h.SuccessDialog, h.Executor, h.Services, h.Analytics, h.PayPal, h.FastSpring, h.InApp, compatibility,
                        h.Services, h.Services, h.Offers, null, h.Design, h.PackAnalytics, h.PackAnalytics)
                        .CreateInstance(SubtitlesPackPurchaseFormSource.FromMenu);
                    subtitles.Completed += run.RaiseCompleted;
                    return Fill(run, subtitles.Start, subtitles.Start, () => subtitles.State == SubtitlesPackSellingState.Initial,
                        h.Offers.GetSubtitlesPackOffers(h.Prices), Products.Caption);
                case SellingWizard.RemoveBranding:
                    var removeBranding = new RemoveBrandingPackSellingWizardFactory(h.Pack, h.Navigator, h.Prices, h.Currency,
                        h.KeyTexts, h.Checker, h.SuccessDialog, h.Executor, h.Services, h.Analytics, h.PayPal, h.FastSpring, h.InApp,
                        compatibility, h.Services, h.Services, h.Offers, h.Services, null, h.Design, h.PackAnalytics, h.PackAnalytics,
                        null).CreateInstance(RemoveBrandingPackPurchaseFormSource.FromMenu);
                    // This Completed event passes an argument, so a lambda discards it before
                    // counting.
                    removeBranding.Completed += s => run.RaiseCompleted();
                    return Fill(run, removeBranding.Start, removeBranding.Start,
                        () => removeBranding.State == RemoveBrandingPackSellingState.Initial,
                        h.Offers.GetRemoveBrandingPackOffers(h.Prices), Products.RemoveBranding,
                        "fvc_remove_branding_sales_pipeline");
                case SellingWizard.SuperSpeed:
                    // The sixth argument is null here, where SpecialWizardHost.SuperSpeed passes
                    // itself.
                    var superSpeed = new SuperSpeedPackSellingWizardFactory(h.Pack, h.Navigator, h.Prices, h.Currency, h.KeyTexts,
                        null, h.Checker, h.SuccessDialog, h.Executor, h.Services, h.Analytics, h.PayPal, h.FastSpring, h.InApp,
                        h.Stripe, compatibility, h.Services, h.Services, h.Offers, null, null, h.Design, h.PackAnalytics,
                        h.PackAnalytics).CreateInstance();
                    superSpeed.Completed += run.RaiseCompleted;
                    return Fill(run, superSpeed.Start, superSpeed.Start, () => superSpeed.State == SuperSpeedPackSellingState.Initial,
                        h.Offers.GetSuperSpeedPackOffers(h.Prices), Products.TalkBox);
                // Covers Web and any value outside the named cases, including integers cast to the
                // enum, so an unlisted kind still yields a Web wizard.
                default:
                    var web = new WebPackSellingWizardFactory(h.Pack, h.Navigator, h.Prices, h.Currency, h.KeyTexts, h.Checker,
                        h.SuccessDialog, h.Executor, h.Services, h.Analytics, h.PayPal, h.FastSpring, h.Services, h.Services, h.Offers,
                        h.InApp, compatibility, null, h.Design, h.PackAnalytics, h.PackAnalytics).CreateInstance();
                    web.Completed += run.RaiseCompleted;
                    // Unlike the other kinds, ShowInstalled opens the wizard's enter-key view for
                    // an installed pack instead of calling Start again.
                    return Fill(run, web.Start, web.ShowEnterKeyInstalled, () => web.State == Packs.WebPackSellingState.Initial,
                        h.Offers.GetWebPackOffers(h.Prices), Products.Converter);
            }
        }

        /// <summary>
        /// Copies the wizard's delegates and expectations onto run and returns the same instance;
        /// OnCompleted and Completed are left untouched.
        /// </summary>
        private static WizardRun Fill(WizardRun run, Action start, Action showInstalled, Func<bool> atInitial,
            IEnumerable<IOffer> offers, Products? discountProduct, string fromParameter = null)
        {
            run.FromParameter = fromParameter;
            run.Start = start;
            run.ShowInstalled = showInstalled;
            run.AtInitial = atInitial;
            run.Offers = offers;
            run.DiscountProduct = discountProduct;
            return run;
        }

        /// <summary>
        /// Answers every IsCompatible call with true; SpecialWizardTests also passes it to the FVC
        /// exit offer so the in-app card payment opens.
        /// </summary>
        internal class CompatibleChecker : ICompatibilityChecker
        {
            public bool IsCompatible() => true;
        }
    }

    /// <summary>
    /// Records which pay-selected events reach the offer and the discount offer senders.
    /// </summary>
    public class RecordingPackAnalytics : IOfferAnalyticsSender, IDiscountOfferAnalyticsSender
    {
        /// <summary>
        /// Offers in the order SendPaySelectedEvent received them; the payment system and source
        /// are not kept.
        /// </summary>
        public List<IOffer> PaySelected { get; } = new List<IOffer>();
        /// <summary>
        /// Filled only by SendPaySelectedDiscountEvent, so tests can tell discount payments from
        /// first-offer payments.
        /// </summary>
        public List<IOffer> DiscountPaySelected { get; } = new List<IOffer>();

        /// <summary>
        /// Show events are accepted and ignored; only pay-selected events are recorded.
        /// </summary>
        public void SendShowOfferEvent(string packName, string source = null)
        {
        }

        public void SendPaySelectedEvent(IOffer offer, string paymentSystem, string source = null) => PaySelected.Add(offer);

        public void SendShowDiscountOfferEvent(string packName)
        {
        }

        public void SendPaySelectedDiscountEvent(IOffer offer, string paymentSystem) => DiscountPaySelected.Add(offer);
    }
}
