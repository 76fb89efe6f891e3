/*
 * Creates the exit offer container view model, along with the single offer and enter key view
 * models it holds.
 */
using Monetization.ViewModels;

namespace Monetization.Services.KingLevel
{
	public interface IExitOfferSaleViewModelsFactory
    {
        IKingLevelStateViewModel CreatePackContainerViewModel();

        IEnterKeyViewModel CreateEnterKeyViewModel();

        ISingleOfferViewModel CreateOfferViewModel();
    }
}
