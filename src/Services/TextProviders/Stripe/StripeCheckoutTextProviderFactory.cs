/*
 * Maps an offer's product to the Stripe checkout text provider for that product. It covers five
 * gold products (week, month, unlimited, lifetime sale, lifetime exit) and four super speed
 * products (week, month, lifetime sale, lifetime unlimited). Any other product yields null, so
 * callers must check the result before using it.
 */
using Common;
using Monetization.Payments;

namespace Monetization.Services.TextProviders.Stripe
{
    /// <summary>
    /// Factory, providing Stripe text providers for specific pack.
    /// </summary>
    public class StripeCheckoutTextProviderFactory : IStripeCheckoutTextProviderFactory
    {
        /// <summary>
        /// Get text provider for Stripe checkout Form.
        /// </summary>
        /// <param name="offer">Requested offer.</param>
        /// <returns>If no provider is available, null will be returned.</returns>
        public IStripeCheckoutTextProvider GetTextProvider(IOffer offer)
        {
            // offer is dereferenced here with no check, so a null offer throws
            // NullReferenceException instead of reaching the null-returning default.
            switch (offer.Product)
            {
                case Products.FvcGoldSubscriptionWeek:
                    return StripeCheckoutGoldPackTextProviders.OneWeek;

                case Products.FvcGoldSubscriptionMonth:
                    return StripeCheckoutGoldPackTextProviders.OneMonth;

                case Products.FvcGoldSubscriptionUnlimited:
                    return StripeCheckoutGoldPackTextProviders.Unlimited;

                case Products.FvcGoldLifetimeSale:
                    return StripeCheckoutGoldPackTextProviders.Sale;

                case Products.FvcGoldLifetimeExit:
                    return StripeCheckoutGoldPackTextProviders.Exit;

                // Super speed has four cases against gold's five: it has no Exit mapping.
                case Products.FvcSuperSpeedSubscriptionWeek:
                    return StripeCheckoutSuperSpeedPackTextProviders.OneWeek;

                case Products.FvcSuperSpeedSubscriptionMonth:
                    return StripeCheckoutSuperSpeedPackTextProviders.OneMonth;

                case Products.FvcSuperSpeedLifetimeSale:
                    return StripeCheckoutSuperSpeedPackTextProviders.Sale;

                // A lifetime-unlimited product maps to the Unlimited provider. For example,
                // FvcSuperSpeedLifetimeUnlimited returns
                // StripeCheckoutSuperSpeedPackTextProviders.Unlimited.
                case Products.FvcSuperSpeedLifetimeUnlimited:
                    return StripeCheckoutSuperSpeedPackTextProviders.Unlimited;

                // Every Products value not listed above ends here and gets null, not an exception.
                default:
                    return null;
            }
        }
    }
}
