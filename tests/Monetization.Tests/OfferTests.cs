/*
 * Checks how offers are built from TestPrices: which currency a country code selects, the order
 * and prices of the gold and premium pack offers, and which super-sale set and price follow from
 * the licences a buyer already holds. Each test builds its factory or model directly from test
 * doubles, so the tests share no state.
 */
using System.Linq;
using Common.Tools.License;
using Monetization.Model.FVC;
using Monetization.Payments;
using Monetization.Services;
using Xunit;

namespace Monetization.Tests
{
    public class OfferTests
    {
        [Fact]
        public void GermanBuyersGetTheGoldOffersInEurosWithTrialCrossedOutAndRenewalPrices()
        {
            // The "de" country code selects euros, so every offer must come out in Eur; TestPrices
            // supplies the amounts checked below.
            var offers = new PackOffersFactory(new OfferCurrencyProvider("de")).GetGoldPackOffers(new TestPrices()).ToArray();

            Assert.All(offers, o => Assert.Equal(Currency.Eur, o.Currency));
            // Order matters here: the weekly subscription comes first, so offers[0] can be cast to
            // SubscriptionOffer, and offers[2] is the New offer whose currency sign is checked.
            Assert.Equal(new[] { OfferType.Subscription1Week, OfferType.Subscription1Month, OfferType.New }, offers.Select(o => o.Type).ToArray());
            var week = (SubscriptionOffer)offers[0];
            // One tuple compares all three weekly prices: 0.95 paid now, 9.95 shown struck
            // through, 4.95 charged on each renewal.
            Assert.Equal((0.95, 9.95, 4.95), (week.Price, week.CrossedOutPrice, week.RenewalPrice));
            Assert.Equal("€", offers[2].Currency.ToCurrencySign());
        }

        [Theory]
        [InlineData("FR", Currency.Eur)]
        [InlineData("TW", Currency.Eur)]
        [InlineData("US", Currency.Usd)]
        [InlineData("", Currency.Usd)]
        [InlineData(null, Currency.Usd)]
        public void CurrencyFollowsTheCountry(string country, Currency expected)
        {
            // US, the empty string and null all expect Usd, while FR and TW expect Eur.
            Assert.Equal(expected, new OfferCurrencyProvider(country).GetCurrency());
        }

        [Fact]
        public void UsdProviderAndTheDownloaderOffersPriceTheMonthlyPlanFirst()
        {
            var offers = new FvdPackOffersFactory(new UsdOfferCurrencyProvider()).GetPremiumPackOffers(new TestPrices()).ToArray();

            // Prices are compared in order, so the monthly 4.95 plan must come first, then 9.95,
            // then 39.95.
            Assert.Equal(new[] { 4.95, 9.95, 39.95 }, offers.Select(o => o.Price).ToArray());
            Assert.All(offers, o => Assert.Equal("USD", o.Currency.ToCurrencyCode()));
            // The third offer must be a plain Offer and not a SubscriptionOffer.
            Assert.IsType<Offer>(offers[2]);
        }

        [Theory]
        [InlineData(false, false, true, SuperSalePacksSet.GoldSubtitlesPremium, 57)]
        [InlineData(false, true, false, SuperSalePacksSet.GoldBrandingPremium, 57)]
        [InlineData(true, false, false, SuperSalePacksSet.PremiumSubtitles, 38)]
        [InlineData(true, true, false, SuperSalePacksSet.GoldBrandingPremium, 57)]
        [InlineData(true, true, true, SuperSalePacksSet.GoldSubtitlesPremium, 57)]
        [InlineData(false, false, false, SuperSalePacksSet.GoldSubtitlesPremium, 57)]
        public void SuperSaleSetDependsOnTheLicencesAlreadyHeld(bool gold, bool subtitles, bool branding, SuperSalePacksSet expected, int price)
        {
            // Each flag says whether that licence is already valid. Rows traced: gold alone gives
            // PremiumSubtitles at 38; subtitles held gives GoldBrandingPremium at 57; branding
            // alone, or nothing held, gives GoldSubtitlesPremium at 57.
            var model = new SuperSalePacksSetModel(new Licence(gold), new Licence(subtitles), new Licence(branding), new TestPrices());

            Assert.Equal(expected, model.SuperSalePacksSet);
            Assert.Equal(price, model.Price);
            // The discount price is 29.95 in every row, whatever set is chosen.
            Assert.Equal(29.95, model.DiscountPrice);
        }

        /// <summary>
        /// Licence manager double whose validity check returns the flag it was built with.
        /// </summary>
        private class Licence : ILicenseManager
        {
            private readonly bool _valid;

            public Licence(bool valid)
            {
                _valid = valid;
            }

            public bool EnsureLicenseIsValid() => _valid;
        }
    }
}
