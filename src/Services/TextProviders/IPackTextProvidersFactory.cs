/*
 * Creates a pack's purchase form texts, which include the payment button labels, and its feature
 * list texts.
 */
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;

namespace Monetization.Services.TextProviders
{
    public interface IPackTextProvidersFactory
    {
        IPackFormsTextProvider CreatePackFormsTextProvider();
        IPackFeaturesTextProvider CreatePackFeaturesTextProvider();
    }
}
