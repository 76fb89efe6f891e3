/*
 * A pack with no behaviour of its own beyond BasePack's stored-key licensing.
 */
using Common.Tools.License;

using Monetization.Services;

namespace Monetization.Packs
{
    public class GoldPack : BasePack 
    {
        public GoldPack(ILicenseStorage licenseStorage, ILicenseChecker licenseChecker) : base(licenseStorage, licenseChecker)
        {
        }
    }
}
