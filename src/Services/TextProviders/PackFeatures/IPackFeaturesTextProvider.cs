/*
 * Supplies a title for the extra features and the list of pack features.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.PackFeatures
{
    public interface IPackFeaturesTextProvider
    {
        string ExtraFeaturesTitle { get; }

        List<string> PackFeatures { get; }
    }
}
