/*
 * Returns the in-app payment title for the super speed pack from resources.
 */
namespace Monetization.Services.TextProviders.InApp
{
	using Resources;

	public class SuperSpeedPackInAppPaymentTextProvider : IInAppPaymentTextProvider
	{
		public string Title
		{
			get
			{
				return Monetization.FVCInstallDravotoVideoConverterSuperSpeedPack;
			}
		}
	}
}
