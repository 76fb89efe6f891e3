/*
 * Returns the king level in-app title, which reads the same resource as the gold pack provider.
 */
namespace Monetization.Services.TextProviders.InApp
{
	using Resources;

	public class KingLevelInAppPaymentTextProvider : IInAppPaymentTextProvider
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
