/*
 * Asks to reactivate a key for the machine given by guid and returns the ReactivateResponse.
 */
using Monetization.Model;

namespace Monetization.Services.ReactivateKey
{
    public interface IReactivateKeyApi
    {
        ReactivateResponse ReactivateKeyForMachine(string key, string guid);
    }
}
