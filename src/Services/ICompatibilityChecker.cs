/*
 * Reports as a boolean whether a compatibility check passes.
 */
namespace Monetization.Services
{
    public interface ICompatibilityChecker
    {
        bool IsCompatible();
    }
}
