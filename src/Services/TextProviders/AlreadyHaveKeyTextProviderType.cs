/*
 * Selects which text set IAlreadyHaveKeyTextProvidersFactory.Create builds.
 */
namespace Monetization.Services.TextProviders
{
    public enum AlreadyHaveKeyTextProviderType
    {
        CommonActivationWindow,
        SuperSale,
        SuperSpeed
    }
}
