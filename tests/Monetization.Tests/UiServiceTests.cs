/*
 * Tests the pack sale UI services and the already-have-key service against recording doubles. The
 * tests cover how key validation results map to texts and button states, how often the container
 * is navigated to, which offer is selected, key entry while disabled, the installed-key flow, the
 * barrier and gift popups and the super sale container. GoldUiService builds a gold pack service
 * with a manual countdown timer, so a test can see whether the discount countdown runs without
 * waiting. Handler calls and navigator traffic are compared as ordered lists.
 */
using System;
using System.Linq;
using Common.Tools;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Services;
using Monetization.Services.DesignProviders;
using Monetization.Services.SuperSale;
using Monetization.Services.TextProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;
using Xunit;

namespace Monetization.Tests
{
    public class UiServiceTests
    {
        /// <summary>
        /// A shared text provider; expectations are read from its properties rather than written
        /// out as strings.
        /// </summary>
        private static readonly KeyValidationTextProvider Texts = new KeyValidationTextProvider("Gold Pack installed");

        private readonly RecordingNavigator _navigator = new RecordingNavigator();
        private readonly RecordingHandler _handler = new RecordingHandler();
        /// <summary>
        /// Lets the test read the IsEnabled flag that the discount offer's countdown sets, without
        /// any real time passing.
        /// </summary>
        private readonly ManualTimer _countdownTimer = new ManualTimer();

        private PackSaleUiService GoldUiService()
        {
            // The discount offer is built by hand with 19.95 and 50 percent, the same numbers
            // TestPrices returns for GetDiscountPrice and GetDiscount.
            var offers = new PackOffersFactory(new FixedCurrency()).GetGoldPackOffers(new TestPrices());
            var forms = new GoldPackFormsTextProvider();
            var discount = new DiscountOfferViewModelFactory(
                new Offer(19.95, Products.GoldPack, PackType.GoldPack, OfferType.LifetimeUpgrade, Currency.Usd, null, 0),
                new GiraffeOfferTextProvider("Gold", 50, 19.95, "$"), forms,
                new CountdownModel(_countdownTimer, TimeSpan.FromMinutes(15)));
            var service = new PackSaleUiService(
                new PackViewModelsFactory(Texts, forms, new GoldPackFeaturesTextProvider(), new DefaultOfferDesignProvider(), discount, offers, true),
                _navigator, new CountingDialogShower());
            // One handler fills both handler roles, so every call lands in a single ordered Calls
            // list.
            service.InitializeViewModels(_handler, _handler);
            return service;
        }

        /// <summary>
        /// Each row holds a validation result, whether accept should be enabled and a selector for
        /// the expected text. Only the first row enables accept. The third row differs from it only
        /// in its fourth constructor argument, and the fourth row only in IsKeyActivatedOnOtherPc,
        /// so either change alone turns a valid result into a rejection text.
        /// </summary>
        public static TheoryData<KeyValidationResult, bool, Func<IKeyValidationTextProvider, string>> KeyResults()
        {
            return new TheoryData<KeyValidationResult, bool, Func<IKeyValidationTextProvider, string>>
            {
                { new KeyValidationResult(true, false, "GOLD-1", false, false, false), true, t => t.ThankYouText },
                { new KeyValidationResult(false, true, "me@mail.example", false, false, false), false, t => t.KeyInstructionsText },
                { new KeyValidationResult(true, false, "GOLD-2", true, false, false), false, t => t.IllegalKeyText },
                { new KeyValidationResult(true, false, "GOLD-3", false, false, false) { IsKeyActivatedOnOtherPc = true }, false, t => t.HasAlreadyBeenActivatedText },
                { new KeyValidationResult(false, false, "GOLD-4", false, false, true), false, t => t.KeyHasExpiredText },
                { new KeyValidationResult(false, false, "GOLD-5", false, false, false), false, t => t.UnsuccessfulCaseHandlingInstructionsText },
            };
        }

        [Theory]
        [MemberData(nameof(KeyResults))]
        public void BothKeyFormsShowAValidationResultAndEnableAcceptOnlyForAValidKey(
            KeyValidationResult result, bool acceptEnabled, Func<IKeyValidationTextProvider, string> text)
        {
            var packService = GoldUiService();
            packService.ShowEnterKey();
            packService.ApplyKeyValidationResult(result);
            var enterKey = packService.ContainerViewModel.EnterKeyViewModel;

            // The already-have-key service receives the same texts through its own provider, so
            // both forms are held to the same expected text.
            var ahkService = new AlreadyHaveKeyUiService(_navigator);
            ahkService.InitializeViewModel(new AlreadyHaveKeyTextProvider("Activate", Texts.KeyInstructionsText, Texts.ThankYouText,
                Texts.IllegalKeyText, Texts.HasAlreadyBeenActivatedText, "On this PC", Texts.UnsuccessfulCaseHandlingInstructionsText,
                Texts.EnterKeyOrEmailText, Texts.KeyHasExpiredText), new AhkHandler());
            ahkService.ShowEnterKey();
            ahkService.ApplyKeyValidationResult(result);
            var ahk = ahkService.AlreadyHaveKeyViewModel;

            Assert.Equal(result.Key, enterKey.Key);
            Assert.Equal(text(Texts), enterKey.Text);
            Assert.Equal(acceptEnabled, enterKey.EnterKeyCommand.CanExecute(null));
            Assert.Equal(acceptEnabled, enterKey.IsCheckmarkVisible);
            Assert.Equal(!acceptEnabled, enterKey.IsCrossVisible);
            // The cast is needed because this visibility is read from the concrete view model; it
            // must equal the result's IsKeyBlackListed flag.
            Assert.Equal(result.IsKeyBlackListed, ((EnterKeyViewModel)enterKey).GetFreeKeyVisibility);
            Assert.Equal(text(Texts), ahk.Text);
            Assert.Equal(acceptEnabled, ahk.AcceptCommand.CanExecute(null));
            Assert.Equal(!acceptEnabled, ahk.IsCrossVisible);
        }

        [Fact]
        public void ContainerNavigatesOncePerShowingAndItsCloseResetsIt()
        {
            var service = GoldUiService();
            var container = service.ContainerViewModel;

            // Both views live in one container, so showing the offer and then the discount offer
            // navigates only once and leaves just the discount view visible.
            service.ShowOffer();
            service.ShowDiscountOffer();
            Assert.Single(_navigator.Shown);
            Assert.True(container.DiscountOfferViewModel.IsVisible);
            Assert.False(container.OfferViewModel.IsVisible);
            // Showing the discount offer starts its countdown, and switching to key entry is
            // expected to stop it.
            Assert.True(_countdownTimer.IsEnabled);

            service.ShowEnterKey();
            Assert.True(container.EnterKeyViewModel.IsVisible);
            Assert.False(_countdownTimer.IsEnabled);
            // The close reaches the handler's HandleClose and hides the key entry view.
            container.CloseCommand.Execute(null);
            Assert.Equal(new[] { "Close" }, _handler.Calls);
            Assert.False(container.EnterKeyViewModel.IsVisible);

            service.ShowDiscountOffer();
            service.CloseEnterKey();
            service.ShowOffer();
            // Over the whole test the same container is navigated to three times and closed
            // through the navigator once, so after a reset the next Show navigates again.
            Assert.Equal(new object[] { container, container, container }, _navigator.Shown);
            Assert.Equal(new object[] { container }, _navigator.Closed);
        }

        [Theory]
        [InlineData(false, OfferType.MonthlyFree)]
        [InlineData(true, OfferType.Year)]
        public void OfferFormSelectsTheMonthlyOfferOrElseTheFirst(bool infinite, OfferType selected)
        {
            // The infinite list holds Year and Unlimited, neither monthly, so the first offer,
            // Year, is expected; the gold list is expected to yield MonthlyFree.
            var offers = infinite
                ? new IOffer[] { new Offer(14.95, Products.Toolbar, PackType.Infinite, OfferType.Year), new Offer(29.95, Products.PremiumPack, PackType.Infinite, OfferType.Unlimited) }
                : new PackOffersFactory(new FixedCurrency()).GetGoldPackOffers(new TestPrices()).ToArray();
            var service = new PackSaleUiService(new PackViewModelsFactory(Texts, new InfinitePackFormsTextProvider(), new InfinitePackFeaturesTextProvider(),
                new DefaultOfferDesignProvider(), DiscountOfferViewModelFactory.GetStub(), offers), _navigator, new CountingDialogShower());
            service.InitializeViewModels(_handler, _handler);

            service.ShowOffer();
            // The PayPal command reports the selected offer's type, which gives "PayPal:Year" or
            // "PayPal:MonthlyFree".
            service.ContainerViewModel.OfferViewModel.PayPalCommand.Execute(null);

            Assert.Equal(new[] { "PayPal:" + selected }, _handler.Calls);
        }

        [Fact]
        public void KeyCheckRunsAtOnceWithTheKeyFieldDisabledAndRestoredAfterAThrow()
        {
            var service = GoldUiService();
            var enterKey = service.ContainerViewModel.EnterKeyViewModel;
            bool disabledDuringCheck = false;

            // The first call records the disabled flag from inside the action. The second call
            // throws, and the field must still end up enabled, so the restore has to happen even
            // when the action throws.
            service.ExecuteInDisabledKeyEnterContext(() => disabledDuringCheck = enterKey.IsEnterKeyFieldDisabled);
            Assert.Throws<InvalidOperationException>(() =>
                service.ExecuteInDisabledKeyEnterContext(() => throw new InvalidOperationException()));

            Assert.True(disabledDuringCheck);
            Assert.False(enterKey.IsEnterKeyFieldDisabled);
        }

        [Fact]
        public void InstalledKeyShowsReadOnlyAndItsAcceptClosesTheWindowThroughTheCloseHandler()
        {
            var service = GoldUiService();

            // The key is shown with its space removed, so "GOLD 7" is expected to appear as
            // "GOLD7".
            service.ShowEnterKeyInstalled("GOLD 7");
            var installed = service.ContainerViewModel.EnterKeyViewModel;
            Assert.True(installed.IsVisible);
            Assert.Equal("GOLD7", installed.Key);
            Assert.Equal(Texts.ThankYouText, installed.Text);
            Assert.True(installed.IsEnterKeyFieldDisabled);
            Assert.Empty(_handler.Calls);

            // Accepting an installed key goes to HandleClose and closes the container through the
            // navigator.
            installed.EnterKeyCommand.Execute(null);

            Assert.Equal(new[] { "Close" }, _handler.Calls);
            Assert.Equal(new object[] { service.ContainerViewModel }, _navigator.Closed);
            // After that close, showing again navigates a second time.
            service.ShowEnterKeyInstalled("GOLD7");
            Assert.Equal(2, _navigator.Shown.Count);
        }

        [Fact]
        public void BarrierAndGiftReachTheirHandlersAndCloseByInstance()
        {
            var service = GoldUiService();
            var barrier = new AudioDurationConstraintPopupViewModel(new AudioDurationConstraintTextProvider());
            var gift = new UnlimitedDownloadsGiftPopupViewModel(new UnlimitedDownloadsGiftTextProvider());

            // Expected order: showing the barrier reports BarrierShown, its close command reaches
            // HandleClose and its accept reaches HandleAccept; the gift then reports GiftShown and
            // GiftContinue. Each popup is navigated to and closed as its own instance.
            service.ShowBarrier(barrier, _handler);
            barrier.CloseCommand.Execute(null);
            barrier.AcceptOfferCommand.Execute(null);
            service.CloseBarrier(barrier);
            service.ShowGift(gift, _handler);
            gift.ContinueCommand.Execute(null);
            service.CloseGift(gift);

            Assert.Equal(new[] { "BarrierShown", "Close", "BarrierAccept", "GiftShown", "GiftContinue" }, _handler.Calls);
            Assert.Equal(new object[] { barrier, gift }, _navigator.Shown);
            Assert.Equal(new object[] { barrier, gift }, _navigator.Closed);
        }

        [Fact]
        public void SuperSaleContainerClosesThroughItsHandlerAndShowsTheInstalledKey()
        {
            var service = new SuperSalePackUiService(new SuperSalePackViewModelsFactory(Texts, new SuperSalePackFormsTextProvider(),
                new Offer(29.95, Products.GoldPackSaleSuper, PackType.BundlePack, OfferType.New, Currency.Usd), new FixedCurrency(),
                null, System.Globalization.CultureInfo.InvariantCulture, false), _navigator, new CountingDialogShower());
            service.InitializeViewModels(_handler, _handler);

            service.ShowOffer();
            service.ContainerViewModel.CloseCommand.Execute(null);
            service.ShowEnterKeyInstalled("SALE-1");
            service.ContainerViewModel.EnterKeyViewModel.EnterKeyCommand.Execute(null);

            // The container close and the installed-key accept each reach HandleClose; two
            // navigations but only one navigator close are expected.
            Assert.Equal(new[] { "Close", "Close" }, _handler.Calls);
            Assert.Equal(2, _navigator.Shown.Count);
            Assert.Single(_navigator.Closed);
        }

        /// <summary>
        /// Every callback is empty; the theory reads only the view model's state.
        /// </summary>
        private class AhkHandler : ResultHandlers.IAlreadyHaveKeyResultHandler
        {
            public void HandleKeyChanged(string key) { }
            public void HandleEnteredKeyAccept(string key) { }
            public void HandleCancel() { }
            public void HandleReactivateKey(string key) { }
        }
    }
}
