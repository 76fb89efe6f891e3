/*
 * Supplies the installed-window texts for the web pack. The button text is
 * MegaPackInstalledSuccessButton, the same as the mega pack provider, not the shared OK label used
 * by the other pack-specific providers.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    public class WebPackInstalledTextProvider : IPackInstalledTextProvider
    {
        public WebPackInstalledTextProvider()
        {
            PackInstalledWindowText = Resources.Monetization.FVCWebPackWasInstalledSuccessfully;
            PackInstalledWindowTitle = Resources.Monetization.FVCWebPackInstalled;
            PackInstalledButtonText = DravotoCommon.MegaPackInstalledSuccessButton;
        }

        #region Implementation of IPackInstalledTextProvider

        public string PackInstalledWindowTitle { get; }

        public string PackInstalledWindowText { get; }

        public string PackInstalledButtonText { get; }

        #endregion Implementation of IPackInstalledTextProvider
    }
}
