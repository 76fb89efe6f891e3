/*
 * Drives the special wizards end to end. Each test builds a WizardHost, gets a factory from
 * SpecialWizardHost and counts the wizard's Completed or OfferDeclined events. It then starts the
 * wizard and executes commands on the view models the navigator showed. The asserts read the
 * host's recorders: PayPal or FastSpring payments, whether the pack is installed, the success
 * dialog count, shown and closed views, analytics event names and payment parameters. Accepted
 * keys are WizardHost.Key; "SOME-OTHER-KEY" is used where a rejected key is tested.
 */
using System.Linq;
using Analytics.Events;
using Analytics.Events.FVD.PremiumPack;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Payments.DefaultPaymentUriProviders;
using Monetization.Services;
using Monetization.Services.TextProviders.InApp;
using Monetization.ViewModels;
using Monetization.Wizards;
using Xunit;

namespace Monetization.Tests
{
    /// <summary>
    /// The super sale, one-click, exit offer, premium, infinite and already-have-key wizards,
    /// each created through its factory as a host creates it and driven through its view models.
    /// </summary>
    public class SpecialWizardTests
    {
        /// <summary>
        /// Newest view of type T in the navigator's history of shown views; throws
        /// InvalidOperationException if none was shown.
        /// </summary>
        private static T Last<T>(WizardHost h) => h.Navigator.Shown.OfType<T>().Last();

        /// <summary>
        /// The key is set before the command runs, so the command acts on WizardHost.Key.
        /// </summary>
        private static void TypeAndAcceptKey(IEnterKeyViewModel enterKey)
        {
            enterKey.Key = WizardHost.Key;
            enterKey.EnterKeyCommand.Execute(null);
        }

        [Fact]
        public void SuperSaleBundleIsPaidThenItsKeyInstallsThePack()
        {
            using (var h = new WizardHost())
            {
                var w = new SpecialWizardHost(h).SuperSale().CreateInstance();
                var completed = 0;
                w.Completed += () => completed++;

                w.Start();
                var container = Last<ISuperSalePackStateViewModel>(h);
                container.OfferViewModel.PayPalCommand.Execute(null);
                TypeAndAcceptKey(container.EnterKeyViewModel);

                // One PayPal payment for the bundle, and after completing once the wizard is back
                // at Initial.
                Assert.Equal(PackType.BundlePack, h.PayPal.Payments.Single().Offer.Pack);
                Assert.True(h.Pack.IsInstalled);
                Assert.Equal(1, h.SuccessDialog.Shown);
                Assert.Equal(1, completed);
                Assert.Equal(SuperSalePackSellingState.Initial, w.State);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OneClickCheckoutPaysAtOnceThenTheKeyWindowInstallsThePack(bool superSpeed)
        {
            using (var h = new WizardHost())
            {
                var s = new SpecialWizardHost(h);
                // Each factory's one-click instance pays through FastSpring as soon as it starts,
                // before any key is entered.
                var w = superSpeed ? s.SuperSpeed().CreateOneClickToCheckoutInstance() : s.SuperSale().CreateOneClickToCheckoutInstance();
                var completed = 0;
                w.Completed += () => completed++;

                w.Start();
                Assert.Equal(superSpeed ? PackType.SuperSpeedPack : PackType.BundlePack, h.FastSpring.Payments.Single().Offer.Pack);
                // After the payment the host's current view is the already-have-key window, not an
                // offer container.
                var window = (IAlreadyHaveKeyViewModel)h.Shown;
                window.Key = WizardHost.Key;
                window.AcceptCommand.Execute(null);

                Assert.True(h.Pack.IsInstalled);
                Assert.Equal(new[] { WizardHost.Key }, h.Services.ActivatedKeys);
                // Only the key window is closed.
                Assert.Equal(new object[] { window }, h.Navigator.Closed);
                Assert.Equal(1, h.SuccessDialog.Shown);
                Assert.Equal(1, completed);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ExitOfferPurchaseCompletesWithoutDeclining(bool fvd)
        {
            using (var h = new WizardHost())
            {
                // fvd selects the FVD or the FVC exit offer; both must complete through PayPal and
                // key entry.
                var w = new SpecialWizardHost(h).Exit(fvd).CreateInstance();
                int completed = 0, declined = 0;
                w.Completed += () => completed++;
                w.OfferDeclined += () => declined++;

                w.Start();
                var container = Last<IKingLevelStateViewModel>(h);
                container.OfferViewModel.PayPalCommand.Execute(null);
                TypeAndAcceptKey(container.EnterKeyViewModel);

                Assert.Single(h.PayPal.Payments);
                Assert.True(h.Pack.IsInstalled);
                Assert.Equal(1, h.SuccessDialog.Shown);
                Assert.Equal(1, completed);
                Assert.Equal(0, declined);
                // Exactly two events, in this order: opening the offer and the PayPal click; a
                // purchase adds no close event.
                Assert.Equal(new[] { "KingLevelOpened", "KingLevelPayPal" }, h.Analytics.Events.Select(e => e.Name));
            }
        }

        /// <summary>
        /// Premium pays its first offer; FVD Remove Branding, opened from the attention popup,
        /// declines it and pays the discount offer instead.
        /// </summary>
        [Theory]
        [InlineData(false, Products.FvdPremiumPackSubscription1Month)]
        [InlineData(true, Products.RemoveBrandingPack)]
        public void PremiumAndRemoveBrandingPacksArePaidAndInstalled(bool removeBranding, Products paid)
        {
            using (var h = new WizardHost())
            {
                var s = new SpecialWizardHost(h);
                // Opened from the popup notification source for both packs.
                var w = s.Premium(removeBranding).CreateInstance(FvdPremiumPackPurchaseFormSource.FromPopupNotification);
                var completed = 0;
                w.Completed += () => completed++;

                w.Start();
                var container = h.Container;
                // Only the Remove Branding wizard records the "fvd_RB_from" payment parameter at
                // start.
                Assert.Equal(removeBranding, h.Services.IsExistsAdditionalParameter("fvd_RB_from"));
                if (removeBranding)
                {
                    // Closing the first offer makes the discount offer available, and its
                    // FastSpring button is paid instead.
                    container.CloseCommand.Execute(null);
                    container.DiscountOfferViewModel.FastSpringCommand.Execute(null);
                }
                else
                {
                    container.OfferViewModel.FastSpringCommand.Execute(null);
                }
                TypeAndAcceptKey(container.EnterKeyViewModel);

                Assert.Equal(paid, h.FastSpring.Payments.Single().Offer.Product);
                Assert.Contains(h.Analytics.Events, e => removeBranding ? e is FvdShowRemoveBrandingOfferEvent : e is FvdShowOfferEvent);
                Assert.True(h.Pack.IsInstalled);
                Assert.Equal(1, h.SuccessDialog.Shown);
                Assert.Equal(1, completed);
                // A bought pack gives no gift, and no payment parameter remains at the end.
                Assert.Equal(0, s.GiftsObtained);
                Assert.Empty(h.Services.PaymentParameters);
            }
        }

        [Fact]
        public void InfinitePackPaysThroughItsStoreLinkAndShowsTheInstalledKey()
        {
            using (var h = new WizardHost())
            {
                var opener = new RecordingUrlOpener();
                // A browser payment system with a recording opener lets the test read the store
                // URL the card button opened.
                var w = new SpecialWizardHost(h).Infinite(new BrowserPaymentSystem(new FacFastSpringLinkGenerator(), opener)).CreateInstance();
                var completed = 0;
                w.Completed += () => completed++;

                // Starting without the barrier shows the offer container directly.
                w.StartWithoutBarrier();
                var container = h.Container;
                container.OfferViewModel.FastSpringCommand.Execute(null);
                TypeAndAcceptKey(container.EnterKeyViewModel);
                // Reopening for the installed pack shows the key in the enter-key field, which is
                // then disabled.
                w.ShowEnterKeyInstalled();

                // The opened URL names the one-year infinite pack at a price of 14.95.
                Assert.Contains("/dravotoaudioconverterinfinitepack1year?price=14.95", opener.Opened.Single().ToString());
                Assert.True(h.Pack.IsInstalled);
                Assert.Equal(1, h.SuccessDialog.Shown);
                Assert.Equal(1, completed);
                Assert.Equal(WizardHost.Key, container.EnterKeyViewModel.Key);
                Assert.True(container.EnterKeyViewModel.IsEnterKeyFieldDisabled);
                // Exactly two views were shown in all.
                Assert.Equal(2, h.Navigator.Shown.Count);
            }
        }

        [Fact]
        public void AlreadyHaveKeyWindowValidatesTheKeyAndInstallsItsPack()
        {
            using (var h = new WizardHost())
            {
                var s = new SpecialWizardHost(h);
                // Registering the key as activated makes validation report it as already on this
                // PC, which selects that fixed text from SpecialWizardHost.Create.
                s.ActivatedKeys.Add(WizardHost.Key);
                s.AlreadyHaveKey().CreateInstance().Start();
                var window = (IAlreadyHaveKeyViewModel)h.Shown;

                window.Key = "SOME-OTHER-KEY";
                // A key with no validator cannot be accepted.
                Assert.False(window.AcceptCommand.CanExecute(null));
                window.Key = WizardHost.Key;
                Assert.True(window.KeyValidationResult.IsKeyActivatedOnThisPc);
                Assert.Equal("Already on this PC", window.Text);
                window.AcceptCommand.Execute(null);

                Assert.True(h.Pack.IsInstalled);
                Assert.Equal(new[] { WizardHost.Key }, h.Services.ActivatedKeys);
                Assert.Equal(new object[] { window }, h.Navigator.Closed);
                // The installed notice names "Gold Pack", the name the validator lookup returned
                // for the key.
                Assert.Contains(SpecialWizardHost.PackName, s.PackInstalledNotices.Single().PackInstalledWindowText);
            }
        }

        /// <summary>
        /// Premium's video-duration barrier and Infinite's audio-duration barrier: accepting shows
        /// the offer, closing ends the sale (Premium's through the gift).
        /// </summary>
        [Theory]
        [InlineData(false, true)]
        [InlineData(false, false)]
        [InlineData(true, true)]
        [InlineData(true, false)]
        public void BarrierLeadsToTheOfferOrEndsTheSale(bool infinite, bool accept)
        {
            using (var h = new WizardHost())
            {
                var s = new SpecialWizardHost(h);
                var completed = 0;
                // Infinite uses the host's FastSpring fake and a plain Start; Premium uses
                // StartWithBarrier, which sets the sales pipeline parameter to "from_barrier".
                if (infinite)
                {
                    var w = s.Infinite(h.FastSpring).CreateInstance();
                    w.Completed += () => completed++;
                    w.Start();
                }
                else
                {
                    var w = s.Premium(false).CreateInstance(FvdPremiumPackPurchaseFormSource.Unknown);
                    w.Completed += () => completed++;
                    w.StartWithBarrier();
                    Assert.Equal("from_barrier", h.Services.PaymentParameters["fvd_premium_pack_sales_pipeline"]);
                }
                var barrier = h.Shown;
                Assert.IsAssignableFrom<IBarrierViewModel>(barrier);

                // Index 0 is accept and 1 is close, for either barrier type.
                var commands = infinite
                    ? new[] { ((AudioDurationConstraintPopupViewModel)barrier).AcceptOfferCommand, ((AudioDurationConstraintPopupViewModel)barrier).CloseCommand }
                    : new[] { ((VideoDurationConstraintPopupViewModel)barrier).AcceptOfferCommand, ((VideoDurationConstraintPopupViewModel)barrier).CloseCommand };
                commands[accept ? 0 : 1].Execute(null);

                // Accepting closes the barrier and shows a visible offer without completing;
                // closing leaves the barrier unclosed and completes once.
                Assert.Equal(accept, h.Navigator.Shown.OfType<IPackStateViewModel>().Any(c => c.OfferViewModel.IsVisible));
                Assert.Equal(accept, h.Navigator.Closed.Contains(barrier));
                Assert.Equal(accept ? 0 : 1, completed);
                // Only a closed Premium barrier ends on the gift popup; Infinite shows no gift.
                Assert.Equal(!infinite && !accept, h.Shown is UnlimitedDownloadsGiftPopupViewModel);
            }
        }

        /// <summary>
        /// Two declined premium sales: the gift popup comes once, and never when already obtained.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DeclinedPremiumSaleShowsTheGiftOnce(bool obtainedBefore)
        {
            using (var h = new WizardHost())
            {
                // IsObtained preset to true means the gift was already received.
                var s = new SpecialWizardHost(h) { IsObtained = obtainedBefore };
                var w = s.Premium(false).CreateInstance(FvdPremiumPackPurchaseFormSource.Unknown);
                var completed = 0;
                w.Completed += () => completed++;

                // Each round closes the offer, which shows the discount offer, then closes again
                // to end the sale; two rounds give two completions.
                for (var i = 0; i < 2; i++)
                {
                    w.Start();
                    h.Container.CloseCommand.Execute(null);
                    Assert.True(h.Container.DiscountOfferViewModel.IsVisible);
                    h.Container.CloseCommand.Execute(null);
                }
                var gifts = h.Navigator.Shown.OfType<UnlimitedDownloadsGiftPopupViewModel>().ToList();
                // Continuing each gift popup must count an Obtain and close the popup, as the
                // asserts below check.
                gifts.ForEach(g => g.ContinueCommand.Execute(null));

                // The gift comes on the first declined sale only, and not at all when already
                // obtained.
                Assert.Equal(obtainedBefore ? 0 : 1, gifts.Count);
                Assert.Equal(obtainedBefore ? 0 : 1, s.GiftsObtained);
                Assert.Equal(gifts, h.Navigator.Closed.OfType<UnlimitedDownloadsGiftPopupViewModel>());
                Assert.Equal(2, completed);
                Assert.False(h.Pack.IsInstalled);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClosedExitOfferIsDeclinedNotCompleted(bool fromKeyEntry)
        {
            using (var h = new WizardHost())
            {
                var w = new SpecialWizardHost(h).Exit(false).CreateInstance();
                int completed = 0, declined = 0;
                w.Completed += () => completed++;
                w.OfferDeclined += () => declined++;

                w.Start();
                var container = Last<IKingLevelStateViewModel>(h);
                if (fromKeyEntry)
                {
                    // Opening key entry and typing a key that does not validate must still end as
                    // a decline when closed.
                    container.OfferViewModel.AlreadyHaveKeyCommand.Execute(null);
                    container.EnterKeyViewModel.Key = "SOME-OTHER-KEY";
                }
                container.CloseCommand.Execute(null);

                Assert.Equal(1, declined);
                Assert.Equal(0, completed);
                Assert.False(h.Pack.IsInstalled);
                // The close event is the last analytics event in both paths.
                Assert.Equal("KingLevelClosed", h.Analytics.Events.Last().Name);
            }
        }

        [Fact]
        public void ExitOfferCardPaymentOpensTheInAppWindowWithTheGoldTitle()
        {
            using (var h = new WizardHost())
            {
                // A real in-app payment system over a FastSpring link generator, with recording
                // fakes and the host's navigator, so the card button opens an
                // InAppPaymentViewModel that the test can read.
                var inApp = new InAppPaymentSystem(new FvcFastSpringLinkGenerator("DE", null,
                    new DirectContextualCommerceUriProvider(new FixedEnvironment())), new InAppOpener(h.Navigator,
                    new RecordingDispatcher(), new RecordingUrlOpener(), h.Analytics, new InAppPaymentTextProviderFactory()));
                // CompatibleChecker makes the in-app path available to the FVC exit offer.
                var w = new SpecialWizardHost(h).Exit(false, inApp, new SellingWizards.CompatibleChecker()).CreateInstance();

                w.Start();
                Last<IKingLevelStateViewModel>(h).OfferViewModel.FastSpringCommand.Execute(null);

                Assert.Equal(Resources.Monetization.FVCInstallDravotoVideoConverterGoldPack, Last<InAppPaymentViewModel>(h).Title);
                // The title comes from the Gold Pack resource and the target URL carries the exit
                // offer's tag.
                Assert.Contains("fvc-gold-pack-exit", Last<InAppPaymentViewModel>(h).TargetUrl.ToString());
            }
        }

        /// <summary>
        /// Cancel and an approved reactivation each end the one-click sale; the host's one
        /// instance starts again afterwards.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OneClickCheckoutEndsOnCancelOrReactivationAndStartsAgain(bool reactivate)
        {
            using (var h = new WizardHost())
            {
                // Approved, so the reactivation path installs the pack.
                h.Services.ReactivationApproved = true;
                var w = new SpecialWizardHost(h).SuperSale().CreateOneClickToCheckoutInstance();
                var completed = 0;
                w.Completed += () => completed++;

                w.Start();
                var window = (IAlreadyHaveKeyViewModel)h.Shown;
                window.Key = WizardHost.Key;
                (reactivate ? window.ReactivateKeyCommand : window.CloseCommand).Execute(null);
                // Cancel and reactivation each end the sale, counted as one completion.
                Assert.Equal(1, completed);
                // The same instance starts again, pays a second time and reuses the same key
                // window view model.
                w.Start();

                Assert.Equal(reactivate, h.Pack.IsInstalled);
                Assert.Equal(reactivate ? 1 : 0, h.Navigator.Closed.Count);
                // The success dialog never appears, and the window is closed only on reactivation.
                Assert.Equal(0, h.SuccessDialog.Shown);
                Assert.Equal(2, h.FastSpring.Payments.Count);
                // The navigator shows the same window twice, once per start.
                Assert.Equal(new object[] { window, window }, h.Navigator.Shown);
            }
        }

        /// <summary>
        /// Cancel only reports the close; an approved reactivation sets the key without the
        /// installed notice; a refused one changes nothing.
        /// </summary>
        [Theory]
        [InlineData(false, false)]
        [InlineData(true, true)]
        [InlineData(true, false)]
        public void AlreadyHaveKeyWindowCancelsOrReactivates(bool reactivate, bool approved)
        {
            using (var h = new WizardHost())
            {
                var s = new SpecialWizardHost(h);
                // approved decides whether reactivation succeeds; the cancel case runs with
                // approval off.
                h.Services.ReactivationApproved = approved;
                s.AlreadyHaveKey().CreateInstance().Start();
                var window = (IAlreadyHaveKeyViewModel)h.Shown;
                window.Key = WizardHost.Key;

                (reactivate ? window.ReactivateKeyCommand : window.CloseCommand).Execute(null);

                // Only an approved reactivation installs the pack and closes the window; a cancel
                // or a refused reactivation leaves both unchanged.
                Assert.Equal(approved, h.Pack.IsInstalled);
                Assert.Equal(approved ? 1 : 0, h.Navigator.Closed.Count);
                // The activation window's closed event comes last only on cancel.
                Assert.Equal(!reactivate, h.Analytics.Events.Last() is CommonActivationWindowClosedEvent);
                // No installed notice appears, even after an approved reactivation.
                Assert.Empty(s.PackInstalledNotices);
            }
        }
    }
}
