namespace Monetization.Model
{
    /// <summary>
    /// Layout of the offer form.
    /// </summary>
    public enum OfferDesign
    {
        Default,
        NewMegaPack,
        MegaPackEverywhere,
        WeekAdvancedSubscription
    }
}
