namespace Monetization.Model.FVC
{
    /// <summary>
    /// The packs the super sale bundle holds.
    /// </summary>
    public enum SuperSalePacksSet
    {
        GoldBrandingPremium,
        GoldSubtitlesPremium,
        PremiumSubtitles
    }
}
