/*
 * Creates the super sale container view model, along with the single offer and enter key view
 * models it holds.
 */
using Monetization.ViewModels;

namespace Monetization.Services.SuperSale
{
	public interface ISuperSalePackViewModelsFactory
    {
        ISuperSalePackStateViewModel CreatePackContainerViewModel();

        IEnterKeyViewModel CreateEnterKeyViewModel();

        ISingleOfferViewModel CreateOfferViewModel();
    }
}
