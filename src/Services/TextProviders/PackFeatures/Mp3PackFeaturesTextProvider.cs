/*
 * Supplies the mp3 pack extra-features title and four feature lines, fixed once the constructor
 * runs.
 */
using System.Collections.Generic;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class Mp3PackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public Mp3PackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Resources.Monetization.FVCMp3PackExtraFeaturesTitle;
            // Reuses the gold pack's four feature resources in the same order, so this provider
            // differs from GoldPackFeaturesTextProvider only in its title. Editing those resources
            // changes both packs.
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
