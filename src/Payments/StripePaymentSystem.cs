using Monetization.Services;

namespace Monetization.Payments
{
    /// <summary>
    /// Pays by opening the card checkout for the payment.
    /// </summary>
    public class StripePaymentSystem : IPaymentSystem
    {
        private readonly IStripeInAppOpener _stripeInAppOpener;

        public StripePaymentSystem(IStripeInAppOpener stripeInAppOpener)
        {
            _stripeInAppOpener = stripeInAppOpener;
        }

        public void Pay(IPaymentInfo paymentInfo)
        {
            _stripeInAppOpener.OpenInApp(paymentInfo);
        }
    }
}
