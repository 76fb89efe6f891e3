/*
 * Supplies the header, body and button texts of the unlimited downloads gift dialog, reading each
 * resource string again on every property access.
 */
namespace Monetization.Services.TextProviders
{
	using Resources;

	public class UnlimitedDownloadsGiftTextProvider : IGiftTextProvider
	{
		public string GiftHeaderText
		{
			get
			{
				return Monetization.FVDUnlimitedDownloadsGiftHeaderText;
			}
		}

		public string GiftBodyText
		{
			get
			{
				return Monetization.FVDUnlimitedDownloadsGiftBodyText;
			}
		}

		public string GiftButtonText
		{
			get
			{
				return Monetization.FVDUnlimitedDownloadsGiftButtonText;
			}
		}
	}
}
