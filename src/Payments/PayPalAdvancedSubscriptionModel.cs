namespace Monetization.Payments
{
    /// <summary>
    /// A PayPal subscription with a trial: FirstPaymentPrice for FirstPeriodLength periods of
    /// FirstPeriodTimeUnit ("W" weeks, "M" months), then AfterPaymentPrice for each such period.
    /// </summary>
    public class PayPalAdvancedSubscriptionModel
    {
        public double FirstPaymentPrice { get; set; }

        public int FirstPeriodLength { get; set; }

        public string FirstPeriodTimeUnit { get; set; }

        public double AfterPaymentPrice { get; set; }
    }
}
