/*
 * Builds the three FVD premium pack offers: a one-month subscription, a six-month subscription and
 * an unlimited one-off. Each call prices them from the subscription prices provider it is given,
 * and all three use the currency read once when the factory is constructed.
 */
using System.Collections.Generic;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Monetization.Payments
{
    public class FvdPackOffersFactory : IFvdPackOffersFactory
    {
        private readonly Currency _currency;

        public FvdPackOffersFactory(IOfferCurrencyProvider offerCurrencyProvider)
        {
            // The currency is fixed here, so a later change in the provider doesn't reach offers
            // made by this instance.
            _currency = offerCurrencyProvider.GetCurrency();
        }

        public IEnumerable<IOffer> GetPremiumPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider)
        {
            var premiumPackSubscription1MonthOffer = new SubscriptionOffer(subscriptionPricesProvider.GetShortPeriodPrice(), Products.FvdPremiumPackSubscription1Month, PackType.FvdNoCommercialPremiumPack, OfferType.Subscription1Month, _currency);
            var premiumPackSubscription6MonthsOffer = new SubscriptionOffer(subscriptionPricesProvider.GetLongPeriodPrice(), Products.FvdPremiumPackSubscription6Months, PackType.FvdNoCommercialPremiumPack, OfferType.Subscription6Months, _currency);
            var premiumPackUnlimitedOffer = new Offer(subscriptionPricesProvider.GetUnlimitedPeriodPrice(), Products.DravotoVideoDownloaderPremiumPackUnlimited, PackType.FvdNoCommercialPremiumPack, OfferType.New, _currency);

            // Callers get the offers in short, long, unlimited order.
            return new IOffer[] { premiumPackSubscription1MonthOffer, premiumPackSubscription6MonthsOffer, premiumPackUnlimitedOffer };
        }
    }
}
