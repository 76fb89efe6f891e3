/*
 * The pack sale runs on the shared flow of its base class. During InitializeViewModels the factory
 * supplies the container, the key entry and both offers, and both offers are wired to the one
 * offer handler. ShowOffer and ShowDiscountOffer switch the container to one of them and navigate
 * to the window only when it is not already on screen. The barrier and the gift bypass the
 * container: their buttons are wired straight to the handler passed in, they are navigated to
 * directly and closed by instance.
 */
using System;
using Common.DravotoDialogs;
using Common.Services;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services
{
    /// <summary>
    /// Shows a pack sale in one container window, which hosts the offer, the discount offer or the
    /// key entry, and shows the barrier and gift popups in windows of their own.
    /// InitializeViewModels must run exactly once before the other members that use the container.
    /// </summary>
    public class PackSaleUiService : PackSaleUiServiceBase<IPackStateViewModel>, IPackSaleUiService, IPackSaleUiServiceSpy
    {
        /// <summary>
        /// The base keeps its navigator private, so this copy is used for the barrier and gift
        /// windows; it is the same instance that opens the container.
        /// </summary>
        private readonly IPackViewModelsFactory _packViewModelsFactory;
        private readonly INavigator _navigator;

        public PackSaleUiService(IPackViewModelsFactory packViewModelsFactory, INavigator navigator, INotifyDialogShower notifyDialogShower)
            : base(navigator, notifyDialogShower)
        {
            _packViewModelsFactory = packViewModelsFactory;
            _navigator = navigator;
        }

        /// <summary>
        /// The key entry is stored on the container, so the base's writes replace the container's
        /// slot; before InitializeViewModels the container is null and any access throws
        /// NullReferenceException.
        /// </summary>
        protected override IEnterKeyViewModel EnterKeyViewModel
        {
            get => ContainerViewModel.EnterKeyViewModel;
            set => ContainerViewModel.EnterKeyViewModel = value;
        }

        /// <summary>
        /// Handlers are subscribed before navigating, so a press right after showing reaches them,
        /// and HandleShown runs only after NavigateTo returns; each call adds the subscriptions
        /// again.
        /// </summary>
        public void ShowBarrier(IBarrierViewModel barierViewModel, IBarrierHandler handler)
        {
            barierViewModel.AcceptOfferPressed += handler.HandleAccept;
            barierViewModel.ClosePressed += handler.HandleClose;
            _navigator.NavigateTo(barierViewModel);
            handler.HandleShown();
        }

        /// <summary>
        /// Same order as ShowBarrier: subscribe, navigate, then report shown.
        /// </summary>
        public void ShowGift(IGiftViewModel giftViewModel, IGiftHandler handler)
        {
            giftViewModel.ContinuePressed += handler.HandleContinue;
            _navigator.NavigateTo(giftViewModel);
            handler.HandleShown();
        }

        /// <summary>
        /// Only closes the window; the handlers subscribed in ShowBarrier stay attached to the view
        /// model.
        /// </summary>
        public void CloseBarrier(IBarrierViewModel barrierViewModel)
        {
            _navigator.CloseByInstance(barrierViewModel);
        }

        public void CloseGift(IGiftViewModel giftViewModel)
        {
            _navigator.CloseByInstance(giftViewModel);
        }

        public void ShowOffer()
        {
            EnsureInitialized();

            ShowInContainer(ContainerViewModel.OfferViewModel);
        }

        public void ShowDiscountOffer()
        {
            EnsureInitialized();

            ShowInContainer(ContainerViewModel.DiscountOfferViewModel);
        }

        protected override IPackStateViewModel CreateContainerViewModel()
        {
            return _packViewModelsFactory.CreatePackContainerViewModel();
        }

        protected override IEnterKeyViewModel CreateEnterKeyViewModel()
        {
            return _packViewModelsFactory.CreateEnterKeyViewModel();
        }

        /// <summary>
        /// Both offers share one handler, and each is wired right after it is placed in the
        /// container.
        /// </summary>
        protected override void InitializeOfferViewModels(IOfferResultHandler handler)
        {
            ContainerViewModel.OfferViewModel = _packViewModelsFactory.CreateOfferViewModel();
            InitializeOfferViewModel(ContainerViewModel.OfferViewModel, handler);
            ContainerViewModel.DiscountOfferViewModel = _packViewModelsFactory.CreateDiscountOfferViewModel();
            InitializeOfferViewModel(ContainerViewModel.DiscountOfferViewModel, handler);
        }

        /// <summary>
        /// The base calls this twice, first with the visibility reset and then with HandleClose,
        /// and a multicast event invokes them in that order.
        /// </summary>
        protected override void AddCloseHandler(Action handler)
        {
            ContainerViewModel.CloseClicked += handler;
        }

        protected override void SwitchTo(IViewModelWithVisibility viewModel)
        {
            ContainerViewModel.SwitchTo(viewModel);
        }
    }
}
