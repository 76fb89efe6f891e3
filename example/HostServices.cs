using Monetization.Payments;
using Monetization.Payments.PriceProvidersInterfaces;

namespace Example
{
    /// <summary>
    /// Prices fixed in the example.
    /// </summary>
    public class Prices : ISubscriptionPricesProvider, ICrossedOutSubscriptionPricesProvider, IDiscountPriceProvider
    {
        public double GetShortPeriodPrice() => 4.95;
        public double GetInitialShortPeriodPrice() => 0.95;
        public double GetLongPeriodPrice() => 9.95;
        public double GetInitialLongPeriodPrice() => 1.95;
        public double GetUnlimitedPeriodPrice() => 39.95;
        public int GetLongPeriodLength() => 1;
        public string GetLongPeriodUnit() => "M";
        public double GetCrossedOutShortPeriodPrice() => 9.95;
        public double GetCrossedOutLongPeriodPrice() => 19.95;
        public double GetCrossedOutUnlimitedPeriodPrice() => 79.95;
        public double GetDiscountPrice() => 19.95;
        public int GetDiscount() => 50;
    }
}
