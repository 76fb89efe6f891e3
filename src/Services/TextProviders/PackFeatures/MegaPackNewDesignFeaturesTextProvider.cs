/*
 * Supplies the mega pack extra-features title and eight feature lines for the new buy form design,
 * read once in the constructor.
 */
using System.Collections.Generic;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackFeatures
{
    /// <summary>
    /// Text provider, containing mega pack feature descriptions for new buy form design.
    /// </summary>
    public class MegaPackNewDesignFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public MegaPackNewDesignFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Resources.Monetization.FVCMegaPackNewDesignExtraFeaturesTitle;
            // Resources are added interleaved as 1, 5, 2, 6, 3, 7, 4, 8, so a list index does not
            // match the resource suffix. For example, index 1 holds feature 5 and index 7 holds
            // feature 8. Reordering these lines changes what callers find at each position.
            PackFeatures = new List<string>()
            {
                Resources.Monetization.FVCMegaPackFeatureNewDesign1,
                Resources.Monetization.FVCMegaPackFeatureNewDesign5,
                Resources.Monetization.FVCMegaPackFeatureNewDesign2,
                Resources.Monetization.FVCMegaPackFeatureNewDesign6,
                Resources.Monetization.FVCMegaPackFeatureNewDesign3,
                Resources.Monetization.FVCMegaPackFeatureNewDesign7,
                Resources.Monetization.FVCMegaPackFeatureNewDesign4,
                Resources.Monetization.FVCMegaPackFeatureNewDesign8
            };
        }
        public string ExtraFeaturesTitle { get; }

        public List<string> PackFeatures { get; }
    }
}
