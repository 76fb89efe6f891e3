/*
 * Carries one settable offer text for the mega pack button, initialised from the constructor
 * argument.
 */
namespace Monetization.Services.TextProviders
{
	public class MegaPackButtonTextProvider : IMegaPackButtonTextProvider
	{
		public MegaPackButtonTextProvider(string offerText)
		{
			OfferText = offerText;
		}

		public string OfferText
		{
			get;
			set;
		}
	}
}
