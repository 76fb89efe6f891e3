/*
 * The super sale runs on the shared flow of its base class with a single offer. During
 * InitializeViewModels the factory's bundle offer is placed in the container and wired to the
 * offer handler. ShowOffer switches the container to that offer and navigates to the window only
 * if it is not already on screen. Close presses arrive through the container's OnCloseClicked
 * event.
 */
using System;
using Common.DravotoDialogs;
using Common.Services;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services.SuperSale
{
    /// <summary>
    /// Shows the super sale in one container window, which hosts the bundle offer or the key
    /// entry; PackSaleUiService without the discount offer, barrier and gift.
    /// InitializeViewModels must run exactly once before the other members that use the container.
    /// </summary>
    public class SuperSalePackUiService : PackSaleUiServiceBase<ISuperSalePackStateViewModel>, ISuperSalePackUiService, ISuperSalePackUiServiceSpy
    {
        /// <summary>
        /// Read during InitializeViewModels, and again on each ShowEnterKeyInstalled, which asks it
        /// for a fresh key entry.
        /// </summary>
        private readonly ISuperSalePackViewModelsFactory _viewModelsFactory;

        public SuperSalePackUiService(ISuperSalePackViewModelsFactory viewModelsFactory, INavigator navigator, INotifyDialogShower notifyDialogShower)
            : base(navigator, notifyDialogShower)
        {
            _viewModelsFactory = viewModelsFactory;
        }

        /// <summary>
        /// The key entry lives on the container, so reading this before InitializeViewModels throws
        /// NullReferenceException.
        /// </summary>
        protected override IEnterKeyViewModel EnterKeyViewModel
        {
            get => ContainerViewModel.EnterKeyViewModel;
            set => ContainerViewModel.EnterKeyViewModel = value;
        }

        public void ShowOffer()
        {
            EnsureInitialized();

            ShowInContainer(ContainerViewModel.OfferViewModel);
        }

        protected override ISuperSalePackStateViewModel CreateContainerViewModel()
        {
            return _viewModelsFactory.CreatePackContainerViewModel();
        }

        protected override IEnterKeyViewModel CreateEnterKeyViewModel()
        {
            return _viewModelsFactory.CreateEnterKeyViewModel();
        }

        /// <summary>
        /// Only one offer slot is filled; there is no discount offer to wire.
        /// </summary>
        protected override void InitializeOfferViewModels(IOfferResultHandler handler)
        {
            ContainerViewModel.OfferViewModel = _viewModelsFactory.CreateOfferViewModel();
            InitializeOfferViewModel(ContainerViewModel.OfferViewModel, handler);
        }

        /// <summary>
        /// The base subscribes its visibility reset first and the close handler second, so they run
        /// in that order.
        /// </summary>
        protected override void AddCloseHandler(Action handler)
        {
            ContainerViewModel.OnCloseClicked += handler;
        }

        protected override void SwitchTo(IViewModelWithVisibility viewModel)
        {
            ContainerViewModel.SwitchTo(viewModel);
        }
    }
}
