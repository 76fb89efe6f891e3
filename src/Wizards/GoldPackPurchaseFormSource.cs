/*
 * Names where the gold pack purchase form was opened from.
 */
namespace Monetization.Wizards
{
	public enum GoldPackPurchaseFormSource
	{
		FromMenu,
		FromAds,
		FromDvd,
		FromConversion,
		FromCustomWatermark,
		FromHalfVideoAttentionPopup
	}
}
