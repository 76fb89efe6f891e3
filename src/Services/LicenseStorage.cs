/*
 * Stores one license key in the registry under a given value name, encoded with DataProtection on
 * write and decoded on read. Registry failures are swallowed: Save and Delete then do nothing, and
 * Read returns an empty string.
 */
using System;
using Common.Tools;

namespace Monetization.Services
{
    public class LicenseStorage : ILicenseStorage
    {
        private readonly IRegedit _regedit;
        private readonly string _keyName;

        public LicenseStorage(IRegedit regedit, string keyName)
        {
            _regedit = regedit;
            _keyName = keyName;
        }

        public void Save(string key)
        {
            try
            {
                using (var session = _regedit.OpenSession())
                {
                    session.SetValue(_keyName,
                        DataProtection.EncodeString(key));
                }
            }
            catch (Exception)
            {
            }
        }

        public void Delete()
        {
            try
            {
                using (var session = _regedit.OpenSession())
                {
                    // Delete overwrites the value with an encoded random GUID instead of removing
                    // it, so a later Read returns that GUID string rather than an empty one.
                    session.SetValue(_keyName,
                        DataProtection.EncodeString(Guid.NewGuid().ToString()));
                }
            }
            catch (Exception)
            {
            }
        }

        public string Read()
        {
            var value = string.Empty;

            try
            {
                using (var sesssion = _regedit.OpenReadonlySession())
                {
                    value = sesssion.GetValue(_keyName, string.Empty);
                }
            }
            catch (Exception)
            {
            }
            // Only non-empty values are decoded; decoding runs outside the try, so its exceptions
            // reach the caller.
            return !string.IsNullOrEmpty(value) ? DataProtection.DecodeString(value) : value;
        }
    }
}
