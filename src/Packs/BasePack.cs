/*
 * Decides whether a pack is installed from a stored license key and a checker. The constructor
 * loads the stored key into a License and deletes the stored key when the checker reports the
 * license invalid. Activate saves and swaps in a new key only if it works on this PC, then raises
 * Activated.
 */
using System;

using Common.Tools.License;

using Monetization.Resources;
using Monetization.Services;

namespace Monetization.Packs
{
    public class BasePack : IPack
    {
        private ILicense _license;

        private readonly ILicenseStorage _licenseStorage;
        private readonly ILicenseChecker _licenseChecker;

        private bool _licenseSaved;

        public BasePack(
            ILicenseStorage licenseStorage, 
            ILicenseChecker licenseChecker)
        {
            _licenseStorage = licenseStorage;
            _licenseChecker = licenseChecker;

            string licenseSaved = _licenseStorage.Read();
            // A null or empty stored key leaves the pack unsaved, so IsInstalled is false even
            // though a License is still built from it.
            if (!string.IsNullOrEmpty(licenseSaved))
            {
                _licenseSaved = true;
            }

            licenseChecker.LicenseInvalid += OnLicenseInvalid;

            this._license = new License(licenseChecker, licenseSaved);
        }

        private void OnLicenseInvalid(object sender, EventArgs e)
        {
            _licenseStorage.Delete();
        }

        #region Implementation of IPack

        public void Activate(string key)
        {
            if (IsInstalled)
            {
                throw new InvalidOperationException("Pack already installed");
            }

            License license = new License(_licenseChecker, key);

            // A key that fails here is dropped silently: nothing is saved, no event is raised and
            // no exception is thrown.
            if (license.CanBeUsedOnThisPc)
            {
                _licenseStorage.Save(license.Key);
                this._license = license;
                _licenseSaved = true;

                Activated?.Invoke(this);
            }
        }

        public bool IsInstalled { get { return this._license != null && _licenseSaved && this._license.CanBeUsedOnThisPc; } }

        public ILicense GetLicense()
        {
            return this._license;
        }

        public event Action<IPack> Activated;

        #endregion
    }
}
