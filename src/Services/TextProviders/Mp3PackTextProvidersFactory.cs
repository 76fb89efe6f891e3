/*
 * Pairs the Mp3 pack forms text provider with its features text provider, creating fresh instances
 * per call.
 */
namespace Monetization.Services.TextProviders
{
	using PackFeatures;

	using PackForms;

	public class Mp3PackTextProvidersFactory : IPackTextProvidersFactory
	{
		public IPackFormsTextProvider CreatePackFormsTextProvider()
		{
			return new Mp3PackFormsTextProvider();
		}

		public IPackFeaturesTextProvider CreatePackFeaturesTextProvider()
		{
			return new Mp3PackFeaturesTextProvider();
		}
	}
}
