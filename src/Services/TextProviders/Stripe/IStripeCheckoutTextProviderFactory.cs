/*
 * Picks the Stripe checkout texts for the given offer.
 */
using Monetization.Payments;

namespace Monetization.Services.TextProviders.Stripe
{
    public interface IStripeCheckoutTextProviderFactory
    {
        IStripeCheckoutTextProvider GetTextProvider(IOffer offer);
    }
}
