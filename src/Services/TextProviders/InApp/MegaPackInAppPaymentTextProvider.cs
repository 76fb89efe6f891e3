/*
 * Returns the mega pack in-app title from its purchase header resource.
 */
namespace Monetization.Services.TextProviders.InApp
{
	using Resources;

	public class MegaPackInAppPaymentTextProvider : IInAppPaymentTextProvider
	{
		public string Title
		{
			get
			{
				return Monetization.FVCMegaPackPurchaseHeader;
			}
		}
	}
}
