/*
 * Supplies the remove-branding pack's extra-features title and its four feature lines, all read
 * from resources in the constructor and fixed from then on.
 */
using System.Collections.Generic;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class RemoveBrandingPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public RemoveBrandingPackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = Resources.Monetization.FVCRemoveBrandingPackExtraFeaturesTitle;
            // Four entries in resource order 1 to 4. The list is built per instance, and
            // PackFeatures returns this same list object on each read.
            PackFeatures = new List<string>()
            {
                Resources.Monetization.FVCRemoveBrandingPackFeature1,
                Resources.Monetization.FVCRemoveBrandingPackFeature2,
                Resources.Monetization.FVCRemoveBrandingPackFeature3,
                Resources.Monetization.FVCRemoveBrandingPackFeature4
            };
        }
        public string ExtraFeaturesTitle { get; }

        public List<string> PackFeatures { get; }
    }
}
