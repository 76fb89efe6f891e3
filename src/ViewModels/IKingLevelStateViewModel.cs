/*
 * Hosts the single offer and enter key view models. SwitchTo takes whichever of them should be
 * visible, and OnCloseClicked reports a close.
 */
using System;
using System.Windows.Input;

namespace Monetization.ViewModels
{
    public interface IKingLevelStateViewModel
    {
        event Action OnCloseClicked;

        string Title { get; }

        ISingleOfferViewModel OfferViewModel { get; set; }
        IEnterKeyViewModel EnterKeyViewModel { get; set; }

        ICommand CloseCommand { get; }

        void SwitchTo(IViewModelWithVisibility viewModel);
    }
}
