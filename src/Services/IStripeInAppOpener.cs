using Monetization.Payments;

namespace Monetization.Services
{
    /// <summary>
    /// Opens the card checkout for a payment.
    /// </summary>
    public interface IStripeInAppOpener
    {
        void OpenInApp(IPaymentInfo paymentInfo);
    }
}
