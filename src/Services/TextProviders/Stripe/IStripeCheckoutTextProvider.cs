/*
 * Supplies the Stripe checkout texts: title, description, footer, and the popup messages for
 * error, success and loading, which match StripeShoppingCartState.
 */
namespace Monetization.Services.TextProviders.Stripe
{
    public interface IStripeCheckoutTextProvider
    {
        string Title { get; }
        string Description { get; }
        string CheckoutFooter { get; }
        string ErrorPopupText { get; }
        string SuccessPopupText { get; }
        string LoadingPopupText { get; }
    }
}
