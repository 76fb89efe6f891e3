/*
 * Compatibility check that reports incompatible in every case.
 */
namespace Monetization.Services
{
    public class AlwaysNotCompatibleCompatibilityChecker : ICompatibilityChecker
    {
        public bool IsCompatible()
        {
            return false;
        }
    }
}
