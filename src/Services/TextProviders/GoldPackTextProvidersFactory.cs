/*
 * Pairs the gold pack forms text provider with its features text provider, creating a new instance
 * on each call.
 */
namespace Monetization.Services.TextProviders
{
	using PackFeatures;

	using PackForms;

	public class GoldPackTextProvidersFactory : IPackTextProvidersFactory
	{
		public IPackFormsTextProvider CreatePackFormsTextProvider()
		{
			return new GoldPackFormsTextProvider();
		}

		public IPackFeaturesTextProvider CreatePackFeaturesTextProvider()
		{
			return new GoldPackFeaturesTextProvider();
		}
	}
}
