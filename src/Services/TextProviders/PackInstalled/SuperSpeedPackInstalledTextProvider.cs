/*
 * Supplies the installed-window texts for the super speed pack. The message and title come from
 * FVC super speed resources, and the button uses the shared OK label. All are fixed once the
 * constructor has run.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    public class SuperSpeedPackInstalledTextProvider : IPackInstalledTextProvider
    {
        public SuperSpeedPackInstalledTextProvider()
        {
            PackInstalledWindowText = Resources.Monetization.FVCSuperSpeedPackWasInstalledSuccessfully;
            PackInstalledWindowTitle = Resources.Monetization.FVCSuperSpeedPackInstalled;
            PackInstalledButtonText = DravotoCommon.OK;
        }

        #region Implementation of IPackInstalledTextProvider

        public string PackInstalledWindowTitle { get; }

        public string PackInstalledWindowText { get; }

        public string PackInstalledButtonText { get; }

        #endregion Implementation of IPackInstalledTextProvider
    }
}
