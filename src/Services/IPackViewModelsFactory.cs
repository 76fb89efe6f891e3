/*
 * Creates the pack sale container view model, along with the offer, discount offer and enter key
 * view models that fill its properties.
 */
using Monetization.Packs;
using Monetization.ViewModels;

namespace Monetization.Services
{
	public interface IPackViewModelsFactory
    {
        IPackStateViewModel CreatePackContainerViewModel();

        IEnterKeyViewModel CreateEnterKeyViewModel();

        IOfferViewModel CreateOfferViewModel();

        IDiscountOfferViewModel CreateDiscountOfferViewModel();
    }
}
