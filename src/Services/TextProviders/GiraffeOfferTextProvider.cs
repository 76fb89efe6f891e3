/*
 * Formats the discount offer texts once, at construction, from a title, a discount, a price and a
 * currency, and keeps them read-only.
 */
namespace Monetization.Services.TextProviders
{
	using Resources;

	using System.Globalization;

	using Common.DravotoDialogs;
	using Common.Services;

	public class GiraffeOfferTextProvider : IDiscountOfferTextProvider
	{
		public string PackName
		{
			get;
		}

		public string PackOffer
		{
			get;
		}

		public string OfferText
		{
			get;
		}

		public string TimerText
		{
			get;
		}

		public GiraffeOfferTextProvider(string title, int discount, double discountPrice, string currency)
		{
			PackName = title;
			PackOffer = string.Format(Monetization.DiscountForThisPack, discount);
			// The price is formatted with the invariant culture, so 9.5 prints as "9.5" whatever
			// the user's locale. The surrounding template still comes from resources.
			OfferText = string.Format(Monetization.OnlyToday, discountPrice.ToString(CultureInfo.InvariantCulture), currency);
			TimerText = Monetization.ThisOfferWillExpire;
		}
	}
}
