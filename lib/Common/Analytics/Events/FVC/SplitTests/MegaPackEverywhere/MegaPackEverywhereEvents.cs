namespace Analytics.Events.FVC.SplitTests.MegaPackEverywhere
{
    /// <summary>
    /// An offer was shown to a user of the given Mega Pack Everywhere split-test group.
    /// </summary>
    public class ShowOfferEvent : AnalyticsEvent
    {
        public ShowOfferEvent(string group)
            : base((nameof(group), group))
        {
        }
    }

    /// <summary>
    /// A user of the given Mega Pack Everywhere split-test group chose a payment system.
    /// </summary>
    public class PaySelectedEvent : AnalyticsEvent
    {
        public PaySelectedEvent(string group, string paymentSystem)
            : base((nameof(group), group), (nameof(paymentSystem), paymentSystem))
        {
        }
    }
}
