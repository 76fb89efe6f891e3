/*
 * Supplies the NewMegaPack offer design, the same value on every call.
 */
using Monetization.Model;

namespace Monetization.Services.DesignProviders
{
    public class MegaPackOfferDesignProvider : IOfferDesignProvider
    {
        public OfferDesign GetOfferDesign()
        {
            return OfferDesign.NewMegaPack;
        }
    }
}
