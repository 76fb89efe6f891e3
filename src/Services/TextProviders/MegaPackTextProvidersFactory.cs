/*
 * Pairs the new-design mega pack forms and features text providers, creating new instances on each
 * call.
 */
namespace Monetization.Services.TextProviders
{
	using PackFeatures;

	using PackForms;

	public class MegaPackTextProvidersFactory : IPackTextProvidersFactory
	{
		public IPackFormsTextProvider CreatePackFormsTextProvider()
		{
			return new MegaPackNewDesignFormsTextProvider();
		}

		public IPackFeaturesTextProvider CreatePackFeaturesTextProvider()
		{
			return new MegaPackNewDesignFeaturesTextProvider();
		}
	}
}
