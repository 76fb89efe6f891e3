/*
 * Lists the sixteen values held in IMp3PackSellingWizard.State. The values are numbered implicitly
 * from Initial at 0, so Completed is 15.
 */
namespace Monetization.Wizards
{
    public enum Mp3PackSellingState
    {
        Initial,
        Offer,
        OpenPayPalUrl,
        OpenFastSpringUrl,
        /// <summary>
        /// Unlike the subtitles and super speed state enums, this one has OpenReferalUrl, which
        /// shifts every later value up by one, so EnterKey is 5 here but 4 there.
        /// </summary>
        OpenReferalUrl,
        EnterKey,
        EnterKeyTyping,
        DiscountOffer,
        OpenPayPalUrlFromDiscount,
        OpenFastSpringUrlFromDiscount,
        EnterKeyFromDiscount,
        EnterKeyTypingFromDiscount,
        EnterKeyAccept,
        EnterKeyInstalled,
        SuccessDialog,
        Completed
    }
}
