namespace Monetization.Payments.PriceProvidersInterfaces
{
    /// <summary>
    /// Prices of a pack sold for one year or for life.
    /// </summary>
    public interface IPackTwoPricesProvider
    {
        double GetOneYearPrice();

        double GetUnlimitedPrice();
    }
}
