/*
 * Creates the discount offer view model; IPackViewModelsFactory declares the same method.
 */
using Monetization.ViewModels;

namespace Monetization.Services
{
    public interface IDiscountOfferViewModelFactory
    {
        IDiscountOfferViewModel CreateDiscountOfferViewModel();
    }
}
