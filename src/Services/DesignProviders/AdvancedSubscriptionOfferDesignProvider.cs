/*
 * Chooses the WeekAdvancedSubscription offer design, the same value on every call.
 */
using Monetization.Model;
using Monetization.Payments;

namespace Monetization.Services.DesignProviders
{
    public class AdvancedSubscriptionOfferDesignProvider : IOfferDesignProvider
    {
        public OfferDesign GetOfferDesign()
        {
            return OfferDesign.WeekAdvancedSubscription;
        }
    }
}
