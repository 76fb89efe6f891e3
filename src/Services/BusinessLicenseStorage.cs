/*
 * Combines a machine-wide and a per-user license store: reads prefer the machine key, while saves
 * and deletes touch only the per-user store.
 */
namespace Monetization.Services
{
    public class BusinessLicenseStorage : ILicenseStorage
    {
        private readonly ILicenseStorage _localMachineLicenseStorage;
        private readonly ILicenseStorage _currentUserLicenseStorage;
        public BusinessLicenseStorage(ILicenseStorage localMachineLicenseStorage, ILicenseStorage currentUserLicenseStorage)
        {
            _localMachineLicenseStorage = localMachineLicenseStorage;
            _currentUserLicenseStorage = currentUserLicenseStorage;
        }

        public void Save(string key)
        {
            _currentUserLicenseStorage.Save(key);
        }

        public void Delete()
        {
            _currentUserLicenseStorage.Delete();
        }

        public string Read()
        {
            var licenseKeyFromMachine = _localMachineLicenseStorage.Read();

            // A null or empty machine key falls back to the per-user key; a non-empty machine key
            // hides any per-user key, even right after Save.
            if (string.IsNullOrEmpty(licenseKeyFromMachine))
            {
                return _currentUserLicenseStorage.Read();
            }
            return licenseKeyFromMachine;
        }
    }
}
