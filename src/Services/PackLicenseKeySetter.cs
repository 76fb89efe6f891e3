/*
 * Activates the wrapped pack with a license key, ignoring the key when the pack is already
 * installed.
 */
using Common.Services;
using Monetization.Packs;

namespace Monetization.Services
{
    public class PackLicenseKeySetter : ILicenseKeySetter
    {
        private readonly IPack _pack;

        public PackLicenseKeySetter(IPack pack)
        {
            _pack = pack;
        }

        public void SetLicenseKey(string key)
        {
            if (_pack.IsInstalled) return;

            _pack.Activate(key);
        }
    }
}
