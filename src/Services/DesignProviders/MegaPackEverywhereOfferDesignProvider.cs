/*
 * Supplies the MegaPackEverywhere offer design, the same value on every call.
 */
using Monetization.Model;

namespace Monetization.Services.DesignProviders
{
    public class MegaPackEverywhereOfferDesignProvider : IOfferDesignProvider
    {
        public OfferDesign GetOfferDesign()
        {
            return OfferDesign.MegaPackEverywhere;
        }
    }
}
