/*
 * Builds the premium pack's offers from the given subscription prices provider.
 */
using Monetization.Payments.PriceProvidersInterfaces;
using System.Collections.Generic;

namespace Monetization.Payments
{
    public interface IFvdPackOffersFactory
    {
        IEnumerable<IOffer> GetPremiumPackOffers(ISubscriptionPricesProvider subscriptionPricesProvider);
    }
}
