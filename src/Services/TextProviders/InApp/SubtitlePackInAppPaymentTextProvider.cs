/*
 * Returns the in-app payment title for the subtitles pack from a resource string.
 */
namespace Monetization.Services.TextProviders.InApp
{
	using Resources;

	public class SubtitlePackInAppPaymentTextProvider : IInAppPaymentTextProvider
	{
		public string Title
		{
			get
			{
				return Monetization.FVCInstallDravotoVideoConverterSubtitlesPack;
			}
		}
	}
}
