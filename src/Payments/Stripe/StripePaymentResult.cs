namespace Monetization.Payments.Stripe
{
    /// <summary>
    /// The billing service's answer to a card payment, with its diagnostics text for a decline.
    /// </summary>
    public class StripePaymentResult
    {
        public StripePaymentResult(StripeOperationStatus status, string diagnostics)
        {
            Status = status;
            Diagnostics = diagnostics;
        }

        public StripeOperationStatus Status { get; }

        public string Diagnostics { get; }
    }
}
