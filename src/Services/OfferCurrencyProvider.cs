/*
 * Picks the offer currency from a country code fixed at construction: listed codes get Eur, all
 * others get Usd.
 */
using System.Collections.Generic;
using System.Linq;
using Monetization.Payments;

namespace Monetization.Services
{
    public class OfferCurrencyProvider : IOfferCurrencyProvider
    {
        private readonly bool _isEuroCountry;
        private readonly IEnumerable<string> _euroCountries = new List<string>()
        {
            "AT",
            "BE",
            "DE",
            "GR",
            "IE",
            "ES",
            "IT",
            "CY",
            "LV",
            "LT",
            "LU",
            "MT",
            "NL",
            "PT",
            "SK",
            "SI",
            "FI",
            "FR",
            "EE",
            "CH",
            "DK",
            "NO", 
            "PL" ,
            "TW"
        };

        public OfferCurrencyProvider(string countryCode)
        {
            // The match is case-insensitive and computed once; for example "de" matches "DE" and
            // yields Eur, while null or an unlisted code such as "US" yields Usd.
            _isEuroCountry = _euroCountries.Any(x => x.Equals(countryCode, System.StringComparison.InvariantCultureIgnoreCase));
        }

        public Currency GetCurrency()
        {
            return _isEuroCountry ? Currency.Eur : Currency.Usd;
        }
    }
}
