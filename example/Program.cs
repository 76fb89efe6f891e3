using System;
using System.Linq;
using Monetization.Payments;
using Monetization.Services;

namespace Example
{
    /// <summary>
    /// The host's part: builds the Gold pack offers from fixed prices and prints them.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var offers = new PackOffersFactory(new UsdOfferCurrencyProvider()).GetGoldPackOffers(new Prices()).ToList();
            foreach (var offer in offers)
            {
                Console.WriteLine($"{offer.Type}: {offer.Price:0.00} {offer.Currency.ToCurrencyCode()} ({offer.Product})");
            }
        }
    }
}
