namespace Monetization.Payments.PriceProvidersInterfaces
{
    /// <summary>
    /// Price of a discount offer and its discount in percent.
    /// </summary>
    public interface IDiscountPriceProvider
    {
        double GetDiscountPrice();

        int GetDiscount();
    }
}
