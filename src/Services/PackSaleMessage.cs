/*
 * Names the pack sale events from the offer and already-have-key screens as one set of values.
 */
using Monetization.ViewModels;

namespace Monetization.Services
{
	public enum PackSaleMessage
	{
		OfferClosed,
		OfferPayPalClicked,
		OfferFastSpringClicked,
		OfferAlreadyHaveKeyClicked,
		AlreadyHaveKeyGetPack,
		AlreadyHaveKeyOk
	}
}
