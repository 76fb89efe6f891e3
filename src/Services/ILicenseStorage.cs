/*
 * Persists one license key: Save stores it, Read returns it and Delete removes it.
 */
namespace Monetization.Services
{
    public interface ILicenseStorage
    {
        void Save(string key);

        void Delete();

        string Read();
    }
}
