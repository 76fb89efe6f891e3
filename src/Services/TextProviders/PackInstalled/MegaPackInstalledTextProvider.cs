/*
 * Supplies the installed-window title and message for the mega pack. Unlike most installed-window
 * providers, it takes the button text from MegaPackInstalledSuccessButton rather than the shared
 * OK label, as WebPackInstalledTextProvider also does.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    public class MegaPackInstalledTextProvider : IPackInstalledTextProvider
    {
        public MegaPackInstalledTextProvider()
        {
            PackInstalledWindowText = Resources.Monetization.FVCMegaPackInstalledWindowText;
            PackInstalledWindowTitle = Resources.Monetization.FVCMegaPackInstalledWindowTitle;
            PackInstalledButtonText = DravotoCommon.MegaPackInstalledSuccessButton;
        }

        #region Implementation of IPackInstalledTextProvider

        public string PackInstalledWindowTitle { get; }

        public string PackInstalledWindowText { get; }

        public string PackInstalledButtonText { get; }

        #endregion Implementation of IPackInstalledTextProvider
    }
}
