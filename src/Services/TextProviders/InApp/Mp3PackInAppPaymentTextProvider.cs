/*
 * Returns the in-app payment title for the Mp3 pack from a resource string.
 */
namespace Monetization.Services.TextProviders.InApp
{
	using Resources;

	public class Mp3PackInAppPaymentTextProvider : IInAppPaymentTextProvider
	{
		public string Title
		{
			get
			{
				return Monetization.FVCInstallDravotoVideoConverterMp3Pack;
			}
		}
	}
}
