/*
 * Builds the purchasable offers for each pack. Most methods return a sequence of offers priced
 * from an ISubscriptionPricesProvider. The exit offer and super sale methods return one offer
 * priced from an IUnlimitedPriceProvider.
 */
using Monetization.Payments.PriceProvidersInterfaces;
using System.Collections.Generic;

namespace Monetization.Payments
{
    public interface IPackOffersFactory
    {
        IEnumerable<IOffer> GetWebPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetGoldPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetMp3PackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetSubtitlesPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
        IEnumerable<IOffer> GetSuperSpeedPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);

        IEnumerable<IOffer> GetRemoveBrandingPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);

        IEnumerable<IOffer> GetMegaPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);

        IEnumerable<IOffer> GetMegaPackEverywhereOffers(ISubscriptionPricesProvider subscriptionPricesProvider);

        /// <summary>
        /// Returns a single IOffer, which matches ISingleOfferViewModel because that view model's
        /// Offer property holds exactly one offer.
        /// </summary>
        IOffer GetPackThroughExitOffer(IUnlimitedPriceProvider exitOfferPriceProvider);

        IOffer GetSuperSalePackOffer(IUnlimitedPriceProvider superSalePriceProvider);
    }
}
