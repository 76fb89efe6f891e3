/*
 * Turns a pack into the name its analytics events carry. Each case is written with one spelling,
 * but the aliases share its value, so Gold, PremiumPack and GoldPack all give gold_pack, and Ssp
 * and SuperSpeedSale give super_sale_pack.
 */
namespace Monetization.Payments
{
    /// <summary>
    /// One analytics name per pack, whichever of its spellings the caller holds.
    /// </summary>
    public static class PackTypeExtensions
    {
        public static string ToAnalyticsString(this PackType packType)
        {
            switch (packType)
            {
                case PackType.GoldPack:
                    return "gold_pack";
                case PackType.MegaPack:
                    return "mega_pack";
                case PackType.MP3Pack:
                    return "mp3_pack";
                case PackType.RemoveBranding:
                    return "remove_branding_pack";
                case PackType.SubtitlesPack:
                    return "subtitles_pack";
                case PackType.SuperSpeedPack:
                    return "super_speed_pack";
                case PackType.WebPack:
                    return "web_pack";
                case PackType.BundlePack:
                    return "super_sale_pack";
                // Premium is an alias of this member, not of PremiumPack, which is the gold pack.
                case PackType.FvdNoCommercialPremiumPack:
                    return "premium_pack";
                case PackType.ConversionPremium:
                    return "conversion_premium_pack";
                case PackType.Infinite:
                    return "infinite_pack";
                case PackType.KingLevelPack:
                    return "king_level_pack";
                case PackType.Product:
                    return "product";
                default:
                    // UNKNOWN and any value outside the named members report as unknown.
                    return "unknown";
            }
        }
    }
}
