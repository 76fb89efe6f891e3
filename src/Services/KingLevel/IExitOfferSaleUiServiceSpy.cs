/*
 * Exposes the exit offer window's container view model for inspection.
 */
using Monetization.ViewModels;

namespace Monetization.Services.KingLevel
{
    public interface IExitOfferSaleUiServiceSpy
    {
        IKingLevelStateViewModel ContainerViewModel { get; }
    }
}
