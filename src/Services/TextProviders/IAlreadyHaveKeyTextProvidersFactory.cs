/*
 * Builds the already-have-key text provider for the given AlreadyHaveKeyTextProviderType.
 */
namespace Monetization.Services.TextProviders
{
    public interface IAlreadyHaveKeyTextProvidersFactory
    {
        IAlreadyHaveKeyTextProvider Create(AlreadyHaveKeyTextProviderType type);
    }
}
