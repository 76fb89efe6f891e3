/*
 * Supplies the subtitles pack's extra-features title and four feature lines, read once from
 * resources in the constructor.
 */
using System.Collections.Generic;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class SubtitlesPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public SubtitlesPackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Resources.Monetization.FVCSubtitlesPackSuperFeaturesTitle;
            // Entries keep resource order 1 to 4, so each list index is the resource suffix minus
            // one, unlike the mega and premium feature providers.
            PackFeatures = new List<string>
            {
                Resources.Monetization.FVCSubtitlesPackFeature1,
                Resources.Monetization.FVCSubtitlesPackFeature2,
                Resources.Monetization.FVCSubtitlesPackFeature3,
                Resources.Monetization.FVCSubtitlesPackFeature4
            };
        }
        public string ExtraFeaturesTitle { get; }

        public List<string> PackFeatures { get; }
    }
}
