/*
 * Supplies the window texts for the super sale pack. The title and message come from the
 * "activated" message resources rather than "installed" ones, and the button uses the shared OK
 * label.
 */
using Common;

namespace Monetization.Services.TextProviders.PackInstalled
{
    public class SuperSalePackInstalledTextProvider : IPackInstalledTextProvider
    {
        public SuperSalePackInstalledTextProvider()
        {
            PackInstalledWindowText = Resources.Monetization.MsgSuperSalePackActivatedText;
            PackInstalledWindowTitle = Resources.Monetization.MsgSuperSalePackActivatedTitle;
            PackInstalledButtonText = DravotoCommon.OK;
        }

        #region Implementation of IPackInstalledTextProvider

        public string PackInstalledWindowTitle { get; }

        public string PackInstalledWindowText { get; }

        public string PackInstalledButtonText { get; }

        #endregion Implementation of IPackInstalledTextProvider
    }
}
