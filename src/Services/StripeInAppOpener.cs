/*
 * Opens the Stripe shopping cart for a payment: the factory builds a cart view model from the
 * payment info and the navigator displays it. A new view model is created on every call, and
 * nothing here keeps a reference to it afterwards.
 */
using Common.Services;
using Monetization.Payments;
using Monetization.ViewModels;

namespace Monetization.Services
{
    public class StripeInAppOpener : IStripeInAppOpener
    {
        private readonly INavigator _navigator;
        private readonly IStripeShoppingCartViewModelFactory _stripeShoppingCartViewModelFactory;

        public StripeInAppOpener(INavigator navigator, IStripeShoppingCartViewModelFactory stripeShoppingCartViewModelFactory)
        {
            _navigator = navigator;
            _stripeShoppingCartViewModelFactory = stripeShoppingCartViewModelFactory;
        }

        public void OpenInApp(IPaymentInfo paymentInfo)
        {
            var stripeShoppingCartViewModel = _stripeShoppingCartViewModelFactory.CreateViewModel(paymentInfo);

            _navigator.NavigateTo(stripeShoppingCartViewModel);
        }
    }
}
