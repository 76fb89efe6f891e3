namespace Monetization.Wizards
{
    /// <summary>
    /// Steps of the super sale wizard, which has no discount offer: closing the offer ends it.
    /// </summary>
    public enum SuperSalePackSellingState
    {
        Initial,
        Offer,
        OpenPayPalUrl,
        OpenFastSpringUrl,
        EnterKey,
        EnterKeyTyping,
        EnterKeyAccept,
        EnterKeyInstalled,
        SuccessDialog,
        Completed
    }
}
