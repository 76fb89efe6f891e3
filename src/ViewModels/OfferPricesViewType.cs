namespace Monetization.ViewModels
{
    /// <summary>
    /// How many prices the offer view lays out: one, two or three.
    /// </summary>
    public enum OfferPricesViewType
    {
        SinglePrice,
        TwoPrices,
        ThreePrices
    }
}
