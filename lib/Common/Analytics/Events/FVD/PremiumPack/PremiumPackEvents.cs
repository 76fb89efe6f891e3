namespace Analytics.Events.FVD.PremiumPack
{
    /// <summary>
    /// The FVD Premium Pack offer was shown.
    /// </summary>
    public class FvdShowOfferEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The FVD Remove Branding offer was shown.
    /// </summary>
    public class FvdShowRemoveBrandingOfferEvent : AnalyticsEvent
    {
    }

    /// <summary>
    /// The FVD discount offer of a pack was shown, with its displayed price.
    /// </summary>
    public class FvdShowDiscountOfferEvent : AnalyticsEvent
    {
        public FvdShowDiscountOfferEvent(string pack, string price)
            : base((nameof(pack), pack), (nameof(price), price))
        {
        }
    }

    /// <summary>
    /// An FVD offer's payment button was clicked.
    /// </summary>
    public class FvdClickPayOnPaymentButtonEvent : AnalyticsEvent
    {
        public FvdClickPayOnPaymentButtonEvent(string pack, string paymentSystem, string offerType)
            : base((nameof(pack), pack), (nameof(paymentSystem), paymentSystem), (nameof(offerType), offerType))
        {
        }
    }

    /// <summary>
    /// An FVD discount offer's payment button was clicked.
    /// </summary>
    public class FvdClickDiscountPayOnPaymentButtonEvent : AnalyticsEvent
    {
        public FvdClickDiscountPayOnPaymentButtonEvent(string pack, string paymentSystem)
            : base((nameof(pack), pack), (nameof(paymentSystem), paymentSystem))
        {
        }
    }
}
