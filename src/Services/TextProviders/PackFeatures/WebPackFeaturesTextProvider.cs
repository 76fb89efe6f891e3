/*
 * Like the infinite and super speed providers, returns an empty title and an empty, non-null
 * feature list, so callers get nothing to list.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class WebPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public WebPackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = string.Empty;
            PackFeatures = new List<string>();
        }
        public string ExtraFeaturesTitle { get; }

        public List<string> PackFeatures { get; }
    }
}
