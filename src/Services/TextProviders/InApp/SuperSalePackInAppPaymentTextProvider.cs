/*
 * Returns the in-app payment title for the super sale pack from resources.
 */
namespace Monetization.Services.TextProviders.InApp
{
	using Resources;

	public class SuperSalePackInAppPaymentTextProvider : IInAppPaymentTextProvider
	{
		public string Title
		{
			get
			{
				return Monetization.FVCInstallDravotoVideoConverterSuperSalePack;
			}
		}
	}
}
