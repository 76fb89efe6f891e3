/*
 * Currency provider that answers Usd on every call.
 */
using Monetization.Payments;

namespace Monetization.Services
{
    public class UsdOfferCurrencyProvider : IOfferCurrencyProvider
    {
        public Currency GetCurrency()
        {
            return Currency.Usd;
        }
    }
}
