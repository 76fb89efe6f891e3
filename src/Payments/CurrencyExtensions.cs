/*
 * Maps each Currency to the sign shown beside a price and to the three-letter ISO 4217 code sent
 * to the payment systems; the two switches cover the same two members and fail in the same way.
 */
using System;

namespace Monetization.Payments
{
    /// <summary>
    /// Sign shown beside a price and ISO code sent to the payment systems.
    /// </summary>
    public static class CurrencyExtensions
    {
        public static string ToCurrencySign(this Currency currency)
        {
            switch (currency)
            {
                case Currency.Usd:
                    return "$";
                case Currency.Eur:
                    return "€";
                default:
                    // Only a value outside the named members lands here, e.g. (Currency)2, so it
                    // throws rather than returning a blank sign.
                    throw new ArgumentOutOfRangeException(nameof(currency));
            }
        }

        public static string ToCurrencyCode(this Currency currency)
        {
            switch (currency)
            {
                case Currency.Usd:
                    return "USD";
                case Currency.Eur:
                    return "EUR";
                default:
                    throw new ArgumentOutOfRangeException(nameof(currency));
            }
        }
    }
}
