using System.Collections.Generic;
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackFeatures
{
    /// <summary>
    /// Returns super speed pack features.
    /// </summary>
    public class SuperSpeedPackFeaturesTextProvider : IPackFeaturesTextProvider
    {
        /// <summary>
        /// .ctor
        /// </summary>
        public SuperSpeedPackFeaturesTextProvider()
        {
            // Empty title and empty list rather than null, so the form can bind them without
            // checks and shows no extra features.
            ExtraFeaturesTitle = string.Empty;
            PackFeatures = new List<string>();
        }

        /// <summary>
        /// Title.
        /// </summary>
        public string ExtraFeaturesTitle { get; }

        /// <summary>
        /// List of features to inject into form.
        /// </summary>
        public List<string> PackFeatures { get; }
    }
}
