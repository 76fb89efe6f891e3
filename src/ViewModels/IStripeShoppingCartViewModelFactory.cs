/*
 * Creates a concrete Stripe shopping cart view model from payment info.
 */
using Monetization.Payments;

namespace Monetization.ViewModels
{
    public interface IStripeShoppingCartViewModelFactory
    {
        StripeShoppingCartViewModel CreateViewModel(IPaymentInfo paymentInfo);
    }
}
