/*
 * Creates a new pack-activation notification dialog shower for the given pack-installed texts on
 * each call.
 */
using Common.DravotoDialogs;
using Monetization.Services.TextProviders.PackInstalled;

namespace Monetization.Services
{
    public class NotifyDialogShowerFactory : INotifyDialogShowerFactory
    {
        public INotifyDialogShower CreateNotifyDialogShower(IPackInstalledTextProvider textProvider)
        {
            return new PackActivationNotifyDialogShower(textProvider);
        }
    }
}
