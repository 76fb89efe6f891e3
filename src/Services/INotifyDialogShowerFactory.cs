/*
 * Creates a notification dialog shower whose texts come from the given pack installed text
 * provider.
 */
using Common.DravotoDialogs;
using Monetization.Services.TextProviders.PackInstalled;

namespace Monetization.Services
{
    public interface INotifyDialogShowerFactory
    {
        INotifyDialogShower CreateNotifyDialogShower(IPackInstalledTextProvider textProvider);
    }
}
