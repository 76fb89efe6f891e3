namespace Monetization.Wizards
{
    /// <summary>
    /// Steps of the mega pack wizard, which has no discount offer: closing the offer ends it.
    /// </summary>
    public enum MegaPackSellingState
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
