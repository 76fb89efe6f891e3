namespace Monetization.Payments
{
    /// <summary>
    /// Builds the checkout link of one payment system for a payment.
    /// </summary>
    public interface ILinkGenerator
    {
        string GenerateLinkFor(IPaymentInfo paymentInfo);
    }
}
