/*
 * Runs each of the eight selling wizards against WizardHost, a set of recording doubles, from the
 * offer page to a completed purchase. The tests also follow the discount, closing, installed-pack,
 * free-key, Stripe and invalid-key paths. Every wizard shows its pages through one container, and
 * the properties below cast its offer, key entry and discount view models to their concrete types.
 * Payments land in the host's per-system recorders, and accepted keys are stored through
 * LicenseStorage in the host's registry under PackKey. Because IncompleteFeatures is static, tests
 * that turn a toggle on turn it off in a finally block.
 */
using System;
using System.Linq;
using Analytics.Events.FVC;
using Monetization.Packs;
using Monetization.Services;
using Monetization.ViewModels;
using Monetization.Wizards;
using Toggling;
using Xunit;

namespace Monetization.Tests
{
    /// <summary>
    /// The eight pack selling wizards, each created through its factory as a host creates it.
    /// </summary>
    public class SellingWizardTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test and calls Dispose after it, so each test gets
        /// its own host.
        /// </summary>
        private readonly WizardHost _h = new WizardHost();

        public void Dispose() => _h.Dispose();

        /// <summary>
        /// The casts throw if the container holds a different view model type.
        /// </summary>
        private OfferViewModel Offer => (OfferViewModel)_h.Container.OfferViewModel;
        private EnterKeyViewModel EnterKey => (EnterKeyViewModel)_h.Container.EnterKeyViewModel;
        private DiscountOfferViewModel Discount => (DiscountOfferViewModel)_h.Container.DiscountOfferViewModel;

        [Theory]
        [InlineData(SellingWizard.Gold, Pay.PayPal)]
        [InlineData(SellingWizard.Mega, Pay.Card)]
        [InlineData(SellingWizard.MegaEverywhere, Pay.PayPal)]
        [InlineData(SellingWizard.Mp3, Pay.InApp)]
        [InlineData(SellingWizard.Subtitles, Pay.Card)]
        [InlineData(SellingWizard.RemoveBranding, Pay.InApp)]
        [InlineData(SellingWizard.SuperSpeed, Pay.Card)]
        [InlineData(SellingWizard.Web, Pay.PayPal)]
        public void WizardSellsItsPackFromOfferToCompleted(SellingWizard kind, Pay pay)
        {
            // The third argument asks for in-app payment only in the InApp rows, so the FastSpring
            // button reaches the in-app recorder there.
            var w = SellingWizards.Create(kind, _h, pay == Pay.InApp);
            w.Start();

            Assert.True(Offer.IsVisible);
            // A wizard with no FromParameter passes; otherwise starting it must have added that
            // payment parameter.
            Assert.True(w.FromParameter == null || _h.Services.IsExistsAdditionalParameter(w.FromParameter));
            Assert.Equal(w.Offers.Select(o => o.Product), Offer.Offers.Select(o => o.Product));
            (pay == Pay.PayPal ? Offer.PayPalCommand : Offer.FastSpringCommand).Execute(null);
            var system = pay == Pay.PayPal ? _h.PayPal : pay == Pay.Card ? _h.FastSpring : _h.InApp;
            Assert.Same(Offer.SelectedOffer, Assert.Single(system.Payments).Offer);
            // Exactly one payment across all three recorders proves the click reached only the
            // expected system.
            Assert.Equal(1, _h.PayPal.Payments.Count + _h.FastSpring.Payments.Count + _h.InApp.Payments.Count);

            Assert.True(EnterKey.IsVisible);
            EnterKey.Key = WizardHost.Key;
            Assert.Equal(_h.KeyTexts.ThankYouText, EnterKey.Text);
            EnterKey.AcceptCommand.Execute(null);

            // A new BasePack over the same registry key reads the accepted key back.
            Assert.True(new BasePack(new LicenseStorage(_h.Registry, "PackKey"), _h.Checker).IsInstalled);
            Assert.Equal(new[] { WizardHost.Key }, _h.Services.ActivatedKeys);
            Assert.Equal(1, _h.SuccessDialog.Shown);
            Assert.Equal(1, w.Completed);
            // After completing, the wizard is back at its initial state and the container has been
            // closed.
            Assert.True(w.AtInitial());
            Assert.Contains(_h.Container, _h.Navigator.Closed);
        }

        [Theory]
        [InlineData(SellingWizard.Gold, true)]
        [InlineData(SellingWizard.MegaEverywhere, false)]
        [InlineData(SellingWizard.Mp3, true)]
        [InlineData(SellingWizard.Subtitles, true)]
        [InlineData(SellingWizard.RemoveBranding, true)]
        [InlineData(SellingWizard.SuperSpeed, true)]
        [InlineData(SellingWizard.Web, true)]
        public void ClosingTheOfferShowsTheDiscountWhosePurchaseGoesTheSameWay(SellingWizard kind, bool reportedAsDiscount)
        {
            // One recorder serves as both the offer sender and the discount sender, so its two
            // lists show which kind of payment selection was reported.
            var senders = new RecordingPackAnalytics();
            _h.PackAnalytics.WithOfferAnalyticsSender(senders).WithDiscountOfferAnalyticsSender(senders);
            var w = SellingWizards.Create(kind, _h);
            w.Start();
            // With ShowDiscount left at the host's setting, closing the offer page leads to the
            // discount page instead of ending the wizard.
            _h.Container.CloseCommand.Execute(null);

            Assert.True(Discount.IsVisible);
            Assert.Equal(w.DiscountProduct, Discount.Offer.Product);
            Assert.Contains(_h.Analytics.Events, e => e is ShowPackOfferEvent && ((string)e.Parameters["pack"]).StartsWith("Giraffe"));
            Discount.PayPalCommand.Execute(null);
            Assert.Same(Discount.Offer, Assert.Single(_h.PayPal.Payments).Offer);
            // Getting a key from the key entry page returns to the discount page, so the second
            // payment button can be pressed.
            EnterKey.GetKeyCommand.Execute(null);
            Assert.True(Discount.IsVisible);
            Discount.FastSpringCommand.Execute(null);
            Assert.Same(Discount.Offer, Assert.Single(_h.FastSpring.Payments).Offer);
            var clicks = _h.Analytics.Events.OfType<ClickPaymentButtonEvent>().Select(e => (string)e.Parameters["pack"]).ToList();
            Assert.Equal(2, clicks.Count);
            // MegaEverywhere reports its discount clicks under the regular pack name and through
            // PaySelected; every other row reports both clicks as discount clicks.
            Assert.All(clicks, pack => Assert.Equal(reportedAsDiscount, pack.StartsWith("Giraffe")));
            Assert.Equal(reportedAsDiscount ? 2 : 0, senders.DiscountPaySelected.Count);
            Assert.Equal(reportedAsDiscount ? 0 : 2, senders.PaySelected.Count);

            Assert.True(EnterKey.IsVisible);
            EnterKey.Key = WizardHost.Key;
            EnterKey.AcceptCommand.Execute(null);
            Assert.True(_h.Pack.IsInstalled);
            Assert.Equal(1, _h.SuccessDialog.Shown);
            Assert.Equal(1, w.Completed);
        }

        [Theory]
        [InlineData(SellingWizard.Gold)]
        [InlineData(SellingWizard.Mp3)]
        [InlineData(SellingWizard.Web)]
        public void ClosingTheKeyEntryReachedFromTheDiscountEndsTheWizard(SellingWizard kind)
        {
            // The sequence is: close the offer, pay for the discount, then close the key entry
            // page. The wizard must complete once without installing a key.
            var w = SellingWizards.Create(kind, _h);
            w.Start();
            _h.Container.CloseCommand.Execute(null);
            Discount.PayPalCommand.Execute(null);
            _h.Container.CloseCommand.Execute(null);

            Assert.Equal(1, w.Completed);
            Assert.True(w.AtInitial());
            Assert.False(_h.Pack.IsInstalled);
        }

        [Theory]
        [InlineData(SellingWizard.Gold)]
        [InlineData(SellingWizard.Mega)]
        [InlineData(SellingWizard.MegaEverywhere)]
        [InlineData(SellingWizard.Mp3)]
        [InlineData(SellingWizard.Subtitles)]
        [InlineData(SellingWizard.RemoveBranding)]
        [InlineData(SellingWizard.SuperSpeed)]
        [InlineData(SellingWizard.Web)]
        public void ClosingEndsTheWizardWithoutADiscountWhereItHasNoneOrMayNotShowIt(SellingWizard kind)
        {
            // With discounts disallowed, closing must complete the wizard at once for all eight
            // wizards, Mega included.
            _h.Services.ShowDiscount = false;
            var w = SellingWizards.Create(kind, _h);
            w.Start();
            _h.Container.CloseCommand.Execute(null);

            Assert.Equal(1, w.Completed);
            Assert.True(w.AtInitial());
            Assert.False(_h.Container.DiscountOfferViewModel.IsVisible);
            Assert.DoesNotContain(_h.Analytics.Events, e => e is ShowPackOfferEvent && ((string)e.Parameters["pack"]).StartsWith("Giraffe"));
        }

        [Theory]
        [InlineData(SellingWizard.Gold)]
        [InlineData(SellingWizard.Mega)]
        [InlineData(SellingWizard.MegaEverywhere)]
        [InlineData(SellingWizard.Mp3)]
        [InlineData(SellingWizard.Subtitles)]
        [InlineData(SellingWizard.RemoveBranding)]
        [InlineData(SellingWizard.SuperSpeed)]
        [InlineData(SellingWizard.Web)]
        public void AnInstalledPackOpensOnItsKeyAndClosingItLetsTheWizardStartAgain(SellingWizard kind)
        {
            // Activating first leaves the pack installed before the wizard is created.
            _h.Pack.Activate(WizardHost.Key);
            var w = SellingWizards.Create(kind, _h);
            w.ShowInstalled();

            Assert.True(EnterKey.IsVisible);
            Assert.Equal(WizardHost.Key, EnterKey.Key);
            // The key field is filled with the installed key and locked, and the offer page is
            // skipped.
            Assert.True(EnterKey.IsEnterKeyFieldDisabled);
            Assert.False(Offer.IsVisible);
            _h.Container.CloseCommand.Execute(null);
            Assert.True(w.AtInitial());
            // Closing resets the wizard but does not count as a completion.
            Assert.Equal(0, w.Completed);

            // A second ShowInstalled works after the reset and still causes no payment and no
            // success dialog.
            w.ShowInstalled();
            Assert.True(EnterKey.IsVisible);
            Assert.Equal(0, _h.PayPal.Payments.Count + _h.SuccessDialog.Shown);
        }

        [Theory]
        [InlineData(SellingWizard.Gold)]
        [InlineData(SellingWizard.Mp3)]
        public void TheFreeKeyLinkOpensTheReferralPageAndReturnsToTheKeyEntry(SellingWizard kind)
        {
            var w = SellingWizards.Create(kind, _h);
            w.Start();
            // The already-have-key link goes straight to key entry, where the free-key link
            // records the typed key in its analytics event.
            Offer.AlreadyHaveKeyCommand.Execute(null);
            EnterKey.Key = "FRIEND-KEY";
            EnterKey.GetFreeKeyCommand.Execute(null);

            Assert.Equal(1, _h.Services.ReferralPageOpened);
            Assert.Equal("FRIEND-KEY", Assert.Single(_h.Analytics.Events.OfType<GetFreeKeyButtonPressedEvent>()).Parameters["key"]);
            Assert.True(EnterKey.IsVisible);
            EnterKey.Key = WizardHost.Key;
            EnterKey.AcceptCommand.Execute(null);
            Assert.Equal(1, w.Completed);
        }

        [Fact]
        public void GoldSetsItsFromPaymentParameterOnShowAndRemovesItOnCompleted()
        {
            var w = SellingWizards.Create(SellingWizard.Gold, _h, source: GoldPackPurchaseFormSource.FromConversion);
            string duringCompleted = null;
            // The handler reads the parameter inside OnCompleted, so the test proves it is still
            // set then and removed only afterwards.
            w.OnCompleted = () => _h.Services.PaymentParameters.TryGetValue("fvc_gold_pack_from", out duringCompleted);
            w.Start();
            Assert.Equal("from_conversion", _h.Services.PaymentParameters["fvc_gold_pack_from"]);

            // Disallowing the discount makes the close below complete the wizard.
            _h.Services.ShowDiscount = false;
            _h.Container.CloseCommand.Execute(null);
            Assert.Equal("from_conversion", duringCompleted);
            Assert.False(_h.Services.IsExistsAdditionalParameter("fvc_gold_pack_from"));
        }

        [Theory]
        [InlineData(SellingWizard.Gold)]
        [InlineData(SellingWizard.SuperSpeed)]
        public void WithTheStripeToggleOnACardClickPaysThroughStripe(SellingWizard kind)
        {
            // With this toggle on, the card button must pay through Stripe rather than FastSpring
            // or in-app, even though in-app was requested.
            IncompleteFeatures.Enable<StripeShoppingCartFeature>();
            try
            {
                var w = SellingWizards.Create(kind, _h, true);
                w.Start();
                Offer.FastSpringCommand.Execute(null);

                Assert.Same(Offer.SelectedOffer, Assert.Single(_h.Stripe.Payments).Offer);
                Assert.Empty(_h.FastSpring.Payments.Concat(_h.InApp.Payments));
                Assert.True(EnterKey.IsVisible);
            }
            finally
            {
                IncompleteFeatures.Disable<StripeShoppingCartFeature>();
            }
        }

        [Fact]
        public void AnInvalidKeyIsShownAsSuchAndCannotBeAccepted()
        {
            var w = SellingWizards.Create(SellingWizard.Mp3, _h);
            w.Start();
            Offer.AlreadyHaveKeyCommand.Execute(null);
            // Setting the key validates it at once, giving one invalid result, the failure
            // instructions and the cross mark.
            EnterKey.Key = "NOT-A-KEY";

            Assert.False(Assert.Single(_h.Services.ValidationResults).IsKeyValid);
            Assert.Equal(_h.KeyTexts.UnsuccessfulCaseHandlingInstructionsText, EnterKey.Text);
            Assert.True(EnterKey.IsCrossVisible);
            // Neither accepting nor re-entering the invalid key installs the pack, shows the
            // success dialog or completes the wizard.
            EnterKey.AcceptCommand.Execute(null);
            EnterKey.EnterKeyCommand.Execute(null);
            Assert.False(_h.Pack.IsInstalled);
            Assert.Equal(0, _h.SuccessDialog.Shown + w.Completed);
            Assert.True(EnterKey.IsVisible);
        }
    }
}
