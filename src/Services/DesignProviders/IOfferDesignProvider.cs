/*
 * Supplies an OfferDesign, the type that IPackStateViewModel exposes.
 */
using Monetization.Model;

namespace Monetization.Services.DesignProviders
{
	public interface IOfferDesignProvider
    {
		OfferDesign GetOfferDesign();
	}
}
