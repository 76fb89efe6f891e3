/*
 * Exercises the card checkout view model from the test side: each test builds a cart for the first
 * gold pack offer, drives its commands and then checks state, field validity flags, texts and what
 * the navigator and URL opener recorded. The first test reaches the cart through the in-app opener
 * and its factory, while the others construct it directly with Cart. Payment outcomes arrive
 * asynchronously, so tests poll the cart's State with Wait.Until before asserting. A cart moves
 * from Enter to Fail or Success, and ClosePopupCommand brings a failed cart back to Enter.
 */
using System;
using System.Globalization;
using System.Linq;
using Common.Tools;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Payments.Stripe;
using Monetization.Services;
using Monetization.Services.TextProviders.Stripe;
using Monetization.ViewModels;
using Xunit;

namespace Monetization.Tests
{
    public class StripeCartTests
    {
        /// <summary>
        /// xUnit creates a new class instance per test, so these recorders start empty each time
        /// and Assert.Single on Shown sees only this test's navigation.
        /// </summary>
        private readonly RecordingNavigator _navigator = new RecordingNavigator();
        private readonly RecordingUrlOpener _urlOpener = new RecordingUrlOpener();

        /// <summary>
        /// The first gold pack offer priced by TestPrices in USD; the tests expect it to show USD
        /// 0.95 now and renew weekly at USD 4.95, matching GetInitialShortPeriodPrice and
        /// GetShortPeriodPrice.
        /// </summary>
        private static IOffer WeeklyGoldOffer() =>
            new PackOffersFactory(new FixedCurrency()).GetGoldPackOffers(new TestPrices()).First();

        /// <summary>
        /// Each cart gets a fresh Guid string, so no two carts share that argument.
        /// </summary>
        private StripeShoppingCartViewModel Cart(IStripePayments payments) =>
            new StripeShoppingCartViewModel(_navigator, new StripeLegalDocumentsOpener(_urlOpener), payments,
                StripeCheckoutGoldPackTextProviders.OneWeek, WeeklyGoldOffer(), Guid.NewGuid().ToString(), GeoIpDataGetter.Instance);

        private static void Fill(StripeShoppingCartViewModel cart, string number, string month, string year, string cvc, string email)
        {
            cart.CardNumber = number;
            cart.Month = month;
            cart.Year = year;
            cart.CVC = cvc;
            cart.Email = email;
        }

        /// <summary>
        /// Names the fields whose validity flag is false, in a fixed order and joined by commas; an
        /// all-valid cart gives an empty string, and a cart with only the month invalid gives
        /// "month".
        /// </summary>
        private static string InvalidFields(StripeShoppingCartViewModel cart) =>
            string.Join(",", new[]
            {
                cart.IsCardNumberValid ? null : "number", cart.IsMonthValid ? null : "month", cart.IsYearValid ? null : "year",
                cart.IsCvcValid ? null : "cvc", cart.IsEmailValid ? null : "email"
            }.Where(f => f != null));

        [Fact]
        public void StripeOpenerShowsTheCartForAGoldOfferWithItsTextsRenewalAndTerms()
        {
            var factory = new StripeShoppingCartViewModelFactory(_navigator, new StripeCheckoutTextProviderFactory(), new StripePayments(),
                new StripeLegalDocumentsOpener(_urlOpener));

            new StripeInAppOpener(_navigator, factory).OpenInApp(new PaymentInfo(Guid.NewGuid(), WeeklyGoldOffer()));
            var cart = Assert.IsType<StripeShoppingCartViewModel>(Assert.Single(_navigator.Shown));
            cart.TermsOfUseClickCommand.Execute(null);

            Assert.Equal(Monetization.Resources.Monetization.StripeCheckoutGoldPackOneWeekTitle, cart.TextProvider.Title);
            Assert.Equal("USD 0.95", cart.Price);
            Assert.True(cart.IsSubscriptionInfoVisible);
            // The expected date is seven days from now, formatted with the current UI culture's
            // short date pattern "d".
            Assert.Equal("Renews weekly at USD 4.95 from " + DateTime.Now.AddDays(7).ToString("d", CultureInfo.CurrentUICulture),
                cart.SubscriptionRenewInformation);
            Assert.Equal("../../Images/Offers/gold.png", cart.PackImagePath);
            Assert.Equal(StripeShoppingCartState.Enter, cart.State);
            // Executing TermsOfUseClickCommand earlier sent exactly one URL to the recorder.
            Assert.Equal("https://www.videotools.example/terms_of_use/", _urlOpener.Opened.Single().AbsoluteUri);
        }

        [Fact]
        public void PayWithEmptyFieldsHighlightsThemAllUntilAFieldGetsFocus()
        {
            var cart = Cart(new StripePayments());
            // Only the email is set, and to a non-address; the other four fields keep their
            // defaults, so all five are expected to be flagged after pay while the cart stays in
            // Enter.
            cart.Email = "not an address";

            cart.PayCommand.Execute(null);

            Assert.Equal("number,month,year,cvc,email", InvalidFields(cart));
            Assert.Equal(StripeShoppingCartState.Enter, cart.State);
            // Focusing any input clears the highlighting, so InvalidFields becomes empty even
            // though no value changed.
            cart.InputFieldGotFocusCommand.Execute(null);
            Assert.Equal(string.Empty, InvalidFields(cart));
        }

        /// <summary>
        /// The first four rows each break one field and expect no error message; the last row has
        /// valid fields and expects a decline message containing "was not charged".
        /// </summary>
        [Theory]
        [InlineData("4242 4242 4242 4241", "12", "2099", "123", "number", null)]
        [InlineData("4242 4242 4242 4242", "13", "2099", "123", "month", null)]
        [InlineData("4242 4242 4242 4242", "12", "2001", "123", "year", null)]
        [InlineData("4242 4242 4242 4242", "12", "2099", "12a", "cvc", null)]
        [InlineData("4242 4242 4242 4242", "12", "2099", "123", "", "was not charged")]
        public void BillingStandInRejectsTheCardOrDeclinesAndTheCartReturnsToEntry(string number, string month, string year, string cvc,
            string invalidField, string error)
        {
            var cart = Cart(new StripePayments());
            // The email has surrounding spaces, yet it is expected to be valid in every row.
            Fill(cart, number, month, year, cvc, " buyer@example.com ");

            cart.PayCommand.Execute(null);

            // Both rejected input and a declined payment are expected to end in Fail.
            Assert.True(Wait.Until(() => cart.State == StripeShoppingCartState.Fail));
            Assert.Equal(invalidField, InvalidFields(cart));
            if (error == null)
            {
                Assert.Null(cart.StripeErrorMessage);
            }
            else
            {
                Assert.Contains(error, cart.StripeErrorMessage);
            }
            // Closing the popup returns the cart to Enter without closing the cart through the
            // navigator.
            cart.ClosePopupCommand.Execute(null);
            Assert.Equal(StripeShoppingCartState.Enter, cart.State);
            Assert.Empty(_navigator.Closed);
        }

        [Fact]
        public void ApprovedPaymentShowsSuccessThenClosesTheCart()
        {
            var cart = Cart(new ApprovingStripePayments());
            Fill(cart, "4242 4242 4242 4242", "12", "2099", "123", "buyer@example.com");

            cart.PayCommand.Execute(null);

            Assert.True(Wait.Until(() => cart.State == StripeShoppingCartState.Success));
            // After success, the cart closes itself some time later, which is why this wait allows
            // 10000 ms.
            Assert.True(Wait.Until(() => _navigator.Closed.Contains(cart), 10000));
        }
    }
}
