/*
 * Pairs the advanced subscription forms text with the remove branding pack features text, creating
 * each provider anew on every call.
 */
namespace Monetization.Services.TextProviders
{
	using PackFeatures;

	using PackForms;

	public class RemoveBrandingPackTextProvidersFactory : IPackTextProvidersFactory
	{
		public IPackFormsTextProvider CreatePackFormsTextProvider()
		{
			return new RemoveBrandingAdvancedSubscriptionFormsTextProvider();
		}

		public IPackFeaturesTextProvider CreatePackFeaturesTextProvider()
		{
			return new RemoveBrandingPackFeaturesTextProvider();
		}
	}
}
