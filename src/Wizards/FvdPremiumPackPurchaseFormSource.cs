namespace Monetization.Wizards
{
    /// <summary>
    /// Where the premium pack form was opened from; Unknown when not known.
    /// </summary>
    public enum FvdPremiumPackPurchaseFormSource
    {
        FromPopupNotification,
        Unknown,
    }
}
