/*
 * Returns the application's short name as a string.
 */
namespace Monetization.Services
{
    public interface IApplicationShortNameProvider
    {
        string GetApplicationShortName();
    }
}
