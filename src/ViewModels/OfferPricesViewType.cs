namespace Monetization.ViewModels
{
    /// <summary>
    /// How many prices the offer view lays out: two or three.
    /// </summary>
    public enum OfferPricesViewType
    {
        TwoPrices,
        ThreePrices
    }
}
