/*
 * Builds installed-window texts for any pack by name. Every "%PackName%" in the generic title and
 * message resources is replaced with packName, and the button gets the shared OK label.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    public class PackInstalledTextProvider : IPackInstalledTextProvider
    {
        public PackInstalledTextProvider(string packName)
        {
            // string.Replace is ordinal and case-sensitive, so "%packname%" would be left as is.
            // For a template such as "%PackName% ready", passing "Gold" gives "Gold ready".
            PackInstalledWindowTitle = Resources.Monetization.PackInstalledWindowTitle.Replace("%PackName%", packName);
            PackInstalledWindowText = Resources.Monetization.PackInstalledWindowText.Replace("%PackName%", packName);
            PackInstalledButtonText = DravotoCommon.OK;
        }

        #region Implementation of IPackInstalledTextProvider

        public string PackInstalledWindowTitle { get; }

        public string PackInstalledWindowText { get; }

        public string PackInstalledButtonText { get; }

        #endregion Implementation of IPackInstalledTextProvider
    }
}
