/*
 * Returns the in-app payment title for the remove branding pack from resources.
 */
namespace Monetization.Services.TextProviders.InApp
{
	using Resources;

	public class RemoveBrandingInAppPaymentTextProvider : IInAppPaymentTextProvider
	{
		public string Title
		{
			get
			{
				return Monetization.FVCInstallDravotoVideoConverterRemoveBrandingPack;
			}
		}
	}
}
