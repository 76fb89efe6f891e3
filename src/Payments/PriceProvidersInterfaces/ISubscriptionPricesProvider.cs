namespace Monetization.Payments.PriceProvidersInterfaces
{
    /// <summary>
    /// Prices of a pack's short and long subscriptions and of its lifetime offer. The initial
    /// prices are the trial amounts charged first; the plain ones are charged at each renewal.
    /// </summary>
    public interface ISubscriptionPricesProvider
    {
        double GetShortPeriodPrice();

        double GetInitialShortPeriodPrice();

        double GetLongPeriodPrice();

        double GetInitialLongPeriodPrice();

        double GetUnlimitedPeriodPrice();

        /// <summary>
        /// Length of the long period's trial, counted in GetLongPeriodUnit units.
        /// </summary>
        int GetLongPeriodLength();

        /// <summary>
        /// "W" for weeks or "M" for months.
        /// </summary>
        string GetLongPeriodUnit();
    }
}
