namespace Monetization.Payments
{
    /// <summary>
    /// The currency the offers are priced in.
    /// </summary>
    public interface IOfferCurrencyProvider
    {
        Currency GetCurrency();
    }
}
