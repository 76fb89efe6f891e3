namespace Analytics.Events.FVD.AdvancedCrossSaleSplitTest
{
    /// <summary>
    /// The FVD offer of a pack was shown to a user of the given advanced cross-sale split-test
    /// group.
    /// </summary>
    public class AdvancedCrossSaleSplitTestFvdShowOfferEvent : AnalyticsEvent
    {
        public AdvancedCrossSaleSplitTestFvdShowOfferEvent(string pack, string group)
            : base((nameof(pack), pack), (nameof(group), group))
        {
        }
    }

    /// <summary>
    /// The FVD discount offer of a pack was shown to a user of the given advanced cross-sale split-
    /// test group.
    /// </summary>
    public class AdvancedCrossSaleSplitTestFvdShowDiscountOfferEvent : AnalyticsEvent
    {
        public AdvancedCrossSaleSplitTestFvdShowDiscountOfferEvent(string pack, string group)
            : base((nameof(pack), pack), (nameof(group), group))
        {
        }
    }

    /// <summary>
    /// An FVD payment button was clicked by a user of the given advanced cross-sale split-test
    /// group.
    /// </summary>
    public class AdvancedCrossSaleSplitTestFvdClickPayOnPaymentButtonEvent : AnalyticsEvent
    {
        public AdvancedCrossSaleSplitTestFvdClickPayOnPaymentButtonEvent(string pack, string paymentSystem, string offerType, string group)
            : base((nameof(pack), pack), (nameof(paymentSystem), paymentSystem), (nameof(offerType), offerType), (nameof(group), group))
        {
        }
    }

    /// <summary>
    /// An FVD discount payment button was clicked by a user of the given advanced cross-sale split-
    /// test group.
    /// </summary>
    public class AdvancedCrossSaleSplitTestFvdClickDiscountPayOnPaymentButtonEvent : AnalyticsEvent
    {
        public AdvancedCrossSaleSplitTestFvdClickDiscountPayOnPaymentButtonEvent(string pack, string paymentSystem, string group)
            : base((nameof(pack), pack), (nameof(paymentSystem), paymentSystem), (nameof(group), group))
        {
        }
    }
}
