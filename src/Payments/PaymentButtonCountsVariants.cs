namespace Monetization.Payments
{
    /// <summary>
    /// How many payment buttons an offer form shows.
    /// </summary>
    public enum PaymentButtonCountsVariants
    {
        TwoButtons
    }
}
