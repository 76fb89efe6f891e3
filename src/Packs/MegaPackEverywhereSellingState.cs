namespace Monetization.Packs
{
    /// <summary>
    /// Steps of the mega pack everywhere sale; the FromDiscount members repeat the payment and
    /// key-entry steps after the discount offer.
    /// </summary>
    public enum MegaPackEverywhereSellingState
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
