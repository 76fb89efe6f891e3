/*
 * Supplies the gold pack's extra-features title and its four feature lines, read from resources
 * once in the constructor.
 */
using System.Collections.Generic;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class GoldPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public GoldPackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Resources.Monetization.FVCGoldPackSuperFeaturesTitle;
            // Callers read back the features in this order. Mp3PackFeaturesTextProvider lists
            // these same four resources.
            PackFeatures = new List<string>()
            {
                Resources.Monetization.FVCGoldPackFeature1,
                Resources.Monetization.FVCGoldPackFeature2,
                Resources.Monetization.FVCGoldPackFeature3,
                Resources.Monetization.FVCGoldPackFeature4
            };
        }
        public string ExtraFeaturesTitle { get; }

        public List<string> PackFeatures { get; }
    }
}
