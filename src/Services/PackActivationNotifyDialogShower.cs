/*
 * Shows an information dialog announcing an installed pack, taking the title, the message and one
 * button text from the text provider.
 */
using Common;
using Common.DravotoDialogs;
using Monetization.Services.TextProviders.PackInstalled;

namespace Monetization.Services
{
    public class PackActivationNotifyDialogShower : INotifyDialogShower
    {
        private readonly IPackInstalledTextProvider _packInstalledTextProvider;

        public PackActivationNotifyDialogShower(IPackInstalledTextProvider packInstalledTextProvider)
        {
            _packInstalledTextProvider = packInstalledTextProvider;
        }

        public void Show()
        {
            // Button texts are the pack-installed text followed by the shared Yes, Cancel and No
            // strings; a new dialog shower is built on each call.
            var dlg = new DravotoDialogShower(new DravotoDialogButtonTextProvider(_packInstalledTextProvider.PackInstalledButtonText,
                DravotoCommon.Yes, DravotoCommon.Cancel, DravotoCommon.No));

            dlg.Show(_packInstalledTextProvider.PackInstalledWindowTitle, _packInstalledTextProvider.PackInstalledWindowText, DravotoDialogIcon.Info);
        }
    }
}
