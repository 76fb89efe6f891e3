/*
 * Gathers the king pack form texts in the constructor: purchase header, king pack header, a
 * subheader split into three parts, four feature lines and the PayPal and Fastspring button
 * labels. Nothing depends on arguments or conditions, so every instance holds the same texts,
 * fixed once built.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.KingLevel
{
    public class KingLevelFormsTextProvider : IKingLevelFormTextProvider
    {
        public KingLevelFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVDInstallDravotoVideoDownloaderPremiumPack;
            KingPackHeader = Resources.Monetization.KingPackHeader;
            KingPackSubheaderPart1 = Resources.Monetization.FvdKingPackSubheaderPart1;
            KingPackSubheaderPart2 = Resources.Monetization.FvdKingPackSubheaderPart2;
            KingPackSubheaderPart3 = Resources.Monetization.FvdKingPackSubheaderPart3;
            // The four features are in resource order 1 to 4. The list is created per instance,
            // and KingPackFeatures returns this same list object on each read.
            KingPackFeatures = new List<string>
            {
                Resources.Monetization.FvdKingPackFeature1,
                Resources.Monetization.FvdKingPackFeature2,
                Resources.Monetization.FvdKingPackFeature3,
                Resources.Monetization.FvdKingPackFeature4,
            };
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            FastspringButtonText = Resources.Monetization.FastspringButtonText;
        }

        public string PurchaseHeader { get; }

        public string KingPackHeader { get; }

        public string KingPackSubheaderPart1 { get; }

        public string KingPackSubheaderPart2 { get; }

        public string KingPackSubheaderPart3 { get; }

        public List<string> KingPackFeatures { get; }

        public string PayPalButtonText { get; }

        public string FastspringButtonText { get; }
    }
}
