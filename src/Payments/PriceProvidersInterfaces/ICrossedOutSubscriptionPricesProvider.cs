namespace Monetization.Payments.PriceProvidersInterfaces
{
    /// <summary>
    /// Regular prices shown struck through beside the subscription and lifetime offers.
    /// </summary>
    public interface ICrossedOutSubscriptionPricesProvider
    {
        double GetCrossedOutShortPeriodPrice();

        double GetCrossedOutLongPeriodPrice();

        double GetCrossedOutUnlimitedPeriodPrice();
    }
}
