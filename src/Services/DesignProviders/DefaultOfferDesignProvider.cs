/*
 * Supplies the default offer design, the same value on every call.
 */
using Monetization.Model;
using Monetization.Payments;

namespace Monetization.Services.DesignProviders
{
    public class DefaultOfferDesignProvider : IOfferDesignProvider
    {
        public OfferDesign GetOfferDesign()
        {
            return OfferDesign.Default;
        }
    }
}
