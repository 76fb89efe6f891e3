/*
 * Returns the in-app payment title for the gold pack from a resource string.
 */
namespace Monetization.Services.TextProviders.InApp
{
	using Resources;

	public class GoldPackInAppPaymentTextProvider : IInAppPaymentTextProvider
	{
		public string Title
		{
			get
			{
				return Monetization.FVCInstallDravotoVideoConverterGoldPack;
			}
		}
	}
}
