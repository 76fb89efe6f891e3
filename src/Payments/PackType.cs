namespace Monetization.Payments
{
    /// <summary>
    /// The pack an offer sells. Several spellings name one pack and share its value, so an offer
    /// built under one name is found under the other.
    /// </summary>
    public enum PackType
    {
        UNKNOWN,
        GoldPack,
        Gold = GoldPack,
        PremiumPack = GoldPack,
        MegaPack,
        MegaPackEveryWhere = MegaPack,
        MP3Pack,
        Mp3Pack = MP3Pack,
        Mp3 = MP3Pack,
        RemoveBranding,
        RemoveBrandingPack = RemoveBranding,
        SubtitlesPack,
        Subtitle = SubtitlesPack,
        SuperSpeedPack,
        SuperSpeed = SuperSpeedPack,
        WebPack,
        Web = WebPack,
        BundlePack,
        Ssp = BundlePack,
        SuperSpeedSale = BundlePack,
        FvdNoCommercialPremiumPack,
        Premium = FvdNoCommercialPremiumPack,
        ConversionPremium,
        Infinite,
        KingLevelPack,
        Product
    }
}
