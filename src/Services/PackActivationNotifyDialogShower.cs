using Common;
using Common.DravotoDialogs;
using Monetization.Services.TextProviders.PackInstalled;

namespace Monetization.Services
{
    /// <summary>
    /// Shows an informational dialog reporting that a pack was installed.
    /// </summary>
    public class PackActivationNotifyDialogShower : INotifyDialogShower
    {
        private readonly IPackInstalledTextProvider _packFormsTextProvider;

        public PackActivationNotifyDialogShower(IPackInstalledTextProvider packFormsTextProvider)
        {
            _packFormsTextProvider = packFormsTextProvider;
        }

        public void Show()
        {
            // Custom text for the first button; the remaining buttons use the common Yes, Cancel
            // and No captions.
            var dlg = new DravotoDialogShower(new DravotoDialogButtonTextProvider(_packFormsTextProvider.PackInstalledButtonText,
                DravotoCommon.Yes, DravotoCommon.Cancel, DravotoCommon.No));

            dlg.Show(_packFormsTextProvider.PackInstalledWindowTitle, _packFormsTextProvider.PackInstalledWindowText, DravotoDialogIcon.Info);
        }
    }
}
