namespace Monetization.Payments
{
    /// <summary>
    /// The period or kind of an offer. Names that mean one period share its value, so the offer
    /// factories' subscription types are the ones the offer view and the card checkout look for.
    /// </summary>
    public enum OfferType
    {
        New,
        Subscription1Week,
        WeeklySubscription = Subscription1Week,
        Subscription1Month,
        MonthlyFree = Subscription1Month,
        MonthlySubscription = Subscription1Month,
        Subscription6Months,
        HalfYearSubscription = Subscription6Months,
        AnnualSubscription,
        Year,
        OneYear = Year,
        Yearly = Year,
        OneYearUpgrade,
        Lifetime,
        LifetimeUpgrade,
        Unlimited,
        AnnualProduct,
        Discounted,
        Ssp
    }
}
