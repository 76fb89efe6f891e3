/*
 * Supplies the premium pack's short extra-features title and four feature lines, read once in the
 * constructor.
 */
using Monetization.Resources;
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class PremiumPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public PremiumPackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Resources.Monetization.FVDPremiumPackSuperFeaturesTitleShort;
            // The order is 1, 3, 2, 4: index 1 holds feature 3 and index 2 holds feature 2.
            // Positions and resource suffixes therefore differ for the middle pair.
            PackFeatures = new List<string>()
            {
                Resources.Monetization.FVDPremiumPackFeature1,
                Resources.Monetization.FVDPremiumPackFeature3,
                Resources.Monetization.FVDPremiumPackFeature2,
                Resources.Monetization.FVDPremiumPackFeature4
            };
        }

        public string ExtraFeaturesTitle { get; }

        public List<string> PackFeatures { get; }
    }
}
