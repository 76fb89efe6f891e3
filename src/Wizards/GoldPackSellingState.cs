namespace Monetization.Wizards
{
    /// <summary>
    /// Steps of the gold pack wizard; the FromDiscount members mirror the same step reached from the
    /// discount offer.
    /// </summary>
    public enum GoldPackSellingState
    {
        Initial,
        Offer,
        OpenPayPalUrl,
        OpenFastSpringUrl,
        /// <summary>
        /// The referral link step, shared with the MP3 flow.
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
