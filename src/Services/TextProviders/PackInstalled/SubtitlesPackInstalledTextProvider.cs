/*
 * Supplies the installed-window texts for the subtitles pack. The message and title come from FVC
 * subtitles resources, and the button uses the shared OK label. All are assigned once in the
 * constructor.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    public class SubtitlesPackInstalledTextProvider : IPackInstalledTextProvider
    {
        public SubtitlesPackInstalledTextProvider()
        {
            PackInstalledWindowText =
                Resources.Monetization.FVCSubtitlesPackWasInstalledSuccessfully;
            PackInstalledWindowTitle = Resources.Monetization.FVCSubtitlesPackInstalled;
            PackInstalledButtonText = DravotoCommon.OK;
        }

        #region Implementation of IPackInstalledTextProvider

        public string PackInstalledWindowTitle { get; }

        public string PackInstalledWindowText { get; }

        public string PackInstalledButtonText { get; }

        #endregion Implementation of IPackInstalledTextProvider
    }
}
