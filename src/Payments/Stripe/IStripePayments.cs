using System.Threading.Tasks;

namespace Monetization.Payments.Stripe
{
    /// <summary>
    /// Charges a customer's card for an offer.
    /// </summary>
    public interface IStripePayments
    {
        Task<StripePaymentResult> Pay(IOffer offer, Customer customer);
    }
}
