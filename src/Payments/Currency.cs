namespace Monetization.Payments
{
    /// <summary>
    /// Currencies an offer can be priced in.
    /// </summary>
    public enum Currency
    {
        Usd,
        Eur
    }
}
