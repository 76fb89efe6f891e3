namespace Monetization.Payments.PriceProvidersInterfaces
{
    /// <summary>
    /// Price of a single lifetime offer.
    /// </summary>
    public interface IUnlimitedPriceProvider
    {
        double GetUnlimitedPrice();
    }
}
