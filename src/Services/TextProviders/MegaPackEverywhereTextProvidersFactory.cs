/*
 * Pairs the everywhere variant of the new-design mega pack forms text with the same features
 * provider that MegaPackTextProvidersFactory returns.
 */
namespace Monetization.Services.TextProviders
{
	using PackFeatures;

	using PackForms;

	public class MegaPackEverywhereTextProvidersFactory : IPackTextProvidersFactory
	{
		public IPackFormsTextProvider CreatePackFormsTextProvider()
		{
			return new MegaPackEverywhereNewDesignFormsTextProvider();
		}

		public IPackFeaturesTextProvider CreatePackFeaturesTextProvider()
		{
			return new MegaPackNewDesignFeaturesTextProvider();
		}
	}
}
