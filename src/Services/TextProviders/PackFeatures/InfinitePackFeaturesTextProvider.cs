/*
 * Returns an empty extra-features title and an empty, non-null feature list. Callers that iterate
 * PackFeatures get nothing for this pack and need no null check.
 */
using System.Collections.Generic;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public class InfinitePackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        public InfinitePackFeaturesTextProvider()
        {
            ExtraFeaturesTitle = string.Empty;
            PackFeatures = new List<string>();
        }
        public string ExtraFeaturesTitle { get; }

        public List<string> PackFeatures { get; }
    }
}
