/*
 * Lists the fifteen values held in ISuperSpeedPackSellingWizard.State. They have the same names
 * and implicit numbers as SubtitlesPackSellingState, from Initial at 0 to Completed at 14.
 */
namespace Monetization.Wizards
{
    public enum SuperSpeedPackSellingState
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
