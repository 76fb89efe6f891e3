/*
 * Lists the fifteen values held in ISubtitlesPackSellingWizard.State, numbered implicitly from
 * Initial at 0 to Completed at 14, so inserting a member renumbers every member after it.
 */
namespace Monetization.Wizards
{
    public enum SubtitlesPackSellingState
    {
        Initial,
        Offer,
        OpenPayPalUrl,
        OpenFastSpringUrl,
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
