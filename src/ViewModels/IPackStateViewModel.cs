/*
 * Hosts the pack sale window. It holds the offer, discount offer and enter key view models, and
 * SwitchTo takes the one to make visible. It also has a settable enabled flag, and CloseClicked
 * reports a close.
 */
using System;
using System.Windows.Input;
using Monetization.Model;

namespace Monetization.ViewModels
{
    public interface IPackStateViewModel
    {
        string Title { get; }
        OfferDesign OfferDesign { get; }
        IOfferViewModel OfferViewModel { get; set; }
        IDiscountOfferViewModel DiscountOfferViewModel { get; set; }
        IEnterKeyViewModel EnterKeyViewModel { get; set; }

        ICommand CloseCommand { get; }

        void SwitchTo(IViewModelWithVisibility viewModel);

        bool IsAnimalVisible { get; }

        bool IsEnabled { get; set; }

        event Action CloseClicked;

    }
}
