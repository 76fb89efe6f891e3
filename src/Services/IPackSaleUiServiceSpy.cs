/*
 * Exposes the pack sale window's container view model for inspection.
 */
using Monetization.ViewModels;

namespace Monetization.Services
{
    public interface IPackSaleUiServiceSpy
    {
        IPackStateViewModel ContainerViewModel { get; }
    }
}
