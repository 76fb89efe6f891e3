/*
 * Supplies the installed-window texts for the infinite pack. The title and message use
 * FAC-prefixed resources, and the button uses the shared OK label. Assignment order in the
 * constructor has no effect, since each property is set independently.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    public class InfinitePackInstalledTextProvider : IPackInstalledTextProvider
    {
        public InfinitePackInstalledTextProvider()
        {
            PackInstalledWindowText = Resources.Monetization.FACInfinitePackInstalledWindowText;
            PackInstalledWindowTitle = Resources.Monetization.FACInfinitePackInstalledWindowTitle;
            PackInstalledButtonText = DravotoCommon.OK;
        }

        #region Implementation of IPackInstalledTextProvider

        public string PackInstalledWindowTitle { get; }

        public string PackInstalledWindowText { get; }

        public string PackInstalledButtonText { get; }

        #endregion Implementation of IPackInstalledTextProvider
    }
}
