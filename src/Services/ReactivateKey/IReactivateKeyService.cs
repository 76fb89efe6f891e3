/*
 * Tries to reactivate a key and reports success as a boolean. It also handles key validation
 * results.
 */
using Common.Tools;

namespace Monetization.Services.ReactivateKey
{
    public interface IReactivateKeyService
    {
        bool TryReactivateKey(string key);

        void HandleKeyValidationResult(KeyValidationResult keyValidationResult);
    }
}
