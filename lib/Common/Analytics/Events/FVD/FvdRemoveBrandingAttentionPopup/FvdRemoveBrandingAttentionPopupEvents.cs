namespace Analytics.Events.FVD.FvdRemoveBrandingAttentionPopup
{
    /// <summary>
    /// A payment system was chosen in the FVD Remove Branding offer opened from the attention
    /// popup.
    /// </summary>
    public class FvdRemoveBrandingAttentionPopupPaySelectedEvent : AnalyticsEvent
    {
        public FvdRemoveBrandingAttentionPopupPaySelectedEvent(string paymentSystem, string offerType)
            : base((nameof(paymentSystem), paymentSystem), (nameof(offerType), offerType))
        {
        }
    }
}
