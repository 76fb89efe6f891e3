/*
 * Names the Stripe cart's stages, matching the checkout texts for loading, success and error.
 */
namespace Monetization.ViewModels
{
    public enum StripeShoppingCartState
    {
        Enter, 
        Loading, 
        Success, 
        Fail
    }
}
