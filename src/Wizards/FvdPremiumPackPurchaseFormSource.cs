namespace Monetization.Wizards
{
    /// <summary>
    /// Where the premium pack form was opened from; Unknown when not known. The remove branding
    /// form is opened from the attention popup notification, so both names are one source.
    /// </summary>
    public enum FvdPremiumPackPurchaseFormSource
    {
        FromPopupNotification,
        RemoveBrandingForm = FromPopupNotification,
        Unknown,
    }
}
