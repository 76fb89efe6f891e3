/*
 * Returns the in-app payment title for the web pack from a resource string.
 */
namespace Monetization.Services.TextProviders.InApp
{
	using Resources;

	public class WebPackInAppPaymentTextProvider : IInAppPaymentTextProvider
	{
		public string Title
		{
			get
			{
				return Monetization.FVCInstallDravotoVideoConverterWebPack;
			}
		}
	}
}
