/*
 * Supplies the installed-window title and message for the premium pack from FVD premium resources,
 * with the shared OK label as the button text. All are fixed at construction.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    public class PremiumPackInstalledTextProvider : IPackInstalledTextProvider
    {
        public PremiumPackInstalledTextProvider()
        {
            PackInstalledWindowText = Resources.Monetization.FVDPremiumPackWasInstalledSuccessfully;
            PackInstalledWindowTitle = Resources.Monetization.FVDPremiumPackInstalled;
            PackInstalledButtonText = DravotoCommon.OK;
        }

        #region Implementation of IPackInstalledTextProvider

        public string PackInstalledWindowTitle { get; }

        public string PackInstalledWindowText { get; }

        public string PackInstalledButtonText { get; }

        #endregion Implementation of IPackInstalledTextProvider
    }
}
