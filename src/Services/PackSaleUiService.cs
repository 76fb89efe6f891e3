using System;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services
{
    /// <summary>
    /// Shows a pack sale in one container window, which hosts the offer, the discount offer or the
    /// key entry, and shows the barrier and gift popups in windows of their own.
    /// InitializeViewModels must run exactly once before the other members that use the container.
    /// </summary>
    public class PackSaleUiService : IPackSaleUiService, IPackSaleUiServiceSpy
    {
        private readonly IPackViewModelsFactory _packViewModelsFactory;
        private readonly INavigator _navigator;
        private readonly INotifyDialogShower _notifyDialogShower;

        /// <summary>
        /// Whether the container is on screen, so NavigateTo is called once per showing.
        /// </summary>
        private bool _containerViewVisible;

        private bool _isInitialized;

        private IEnterKeyResultHandler _enterKeyHandler;

        public PackSaleUiService(IPackViewModelsFactory packViewModelsFactory, INavigator navigator, INotifyDialogShower notifyDialogShower)
        {
            _packViewModelsFactory = packViewModelsFactory;
            _navigator = navigator;
            _notifyDialogShower = notifyDialogShower;
        }

        public IPackStateViewModel ContainerViewModel { get; private set; }

        public void InitializeViewModels(IOfferResultHandler handler, IEnterKeyResultHandler enterKeyHandler)
        {
            if (_isInitialized)
            {
                throw new InvalidOperationException("Already initialized");
            }

            _isInitialized = true;
            _enterKeyHandler = enterKeyHandler;
            ContainerViewModel = _packViewModelsFactory.CreatePackContainerViewModel();

            ContainerViewModel.OfferViewModel = _packViewModelsFactory.CreateOfferViewModel();
            InitializeOfferViewModel(ContainerViewModel.OfferViewModel, handler);
            ContainerViewModel.DiscountOfferViewModel = _packViewModelsFactory.CreateDiscountOfferViewModel();
            InitializeOfferViewModel(ContainerViewModel.DiscountOfferViewModel, handler);
            InitializeEnterKeyViewModel(enterKeyHandler);

            // The window closes itself. The flag is reset before the handler runs, so a view the
            // handler shows next (the discount offer after the offer) navigates again, whether the
            // state machine raises its events at once or later.
            ContainerViewModel.CloseClicked += () => _containerViewVisible = false;
            ContainerViewModel.CloseClicked += handler.HandleClose;
        }

        public void ShowBarrier(IBarrierViewModel barierViewModel, IBarrierHandler handler)
        {
            barierViewModel.AcceptOfferPressed += handler.HandleAccept;
            barierViewModel.ClosePressed += handler.HandleClose;
            _navigator.NavigateTo(barierViewModel);
            handler.HandleShown();
        }

        public void ShowGift(IGiftViewModel giftViewModel, IGiftHandler handler)
        {
            giftViewModel.ContinuePressed += handler.HandleContinue;
            _navigator.NavigateTo(giftViewModel);
            handler.HandleShown();
        }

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

        public void ShowEnterKey()
        {
            EnsureInitialized();

            ShowInContainer(ContainerViewModel.EnterKeyViewModel);
        }

        /// <summary>
        /// Replaces the key entry with a fresh, read-only one that shows the installed key as valid.
        /// It is switched to before the key is applied, since a hidden key entry ignores writes.
        /// Its accept and enter buttons close the window and end the screen through the close
        /// handler.
        /// </summary>
        public void ShowEnterKeyInstalled(string key)
        {
            EnsureInitialized();

            var enterKeyViewModel = _packViewModelsFactory.CreateEnterKeyViewModel();
            Action endInstalledScreen = () =>
            {
                CloseEnterKey();
                _enterKeyHandler.HandleClose();
            };
            enterKeyViewModel.OnAcceptButtonClicked += k => endInstalledScreen();
            enterKeyViewModel.OnEnterKeyButtonClicked += (o, args) => endInstalledScreen();
            ContainerViewModel.EnterKeyViewModel = enterKeyViewModel;
            ContainerViewModel.SwitchTo(enterKeyViewModel);

            ApplyKeyValidationResult(new KeyValidationResult(
                isKeyValid: true,
                emailInsteadOfKey: false,
                key: key,
                isKeyHacked: false,
                isUrlFallback: false,
                isKeyExpired: false));
            enterKeyViewModel.IsEnterKeyFieldDisabled = true;
            EnsureContainerViewVisible();
        }

        /// <summary>
        /// Writes the key only when it differs, since writing it reports a key change again.
        /// </summary>
        public void ApplyKeyValidationResult(KeyValidationResult keyValidationResult)
        {
            EnsureInitialized();

            IEnterKeyViewModel enterKeyViewModel = ContainerViewModel.EnterKeyViewModel;
            if (enterKeyViewModel.Key != keyValidationResult.Key)
            {
                enterKeyViewModel.Key = keyValidationResult.Key;
            }

            enterKeyViewModel.KeyValidationResult = keyValidationResult;
        }

        public void ShowSuccessDialog()
        {
            _notifyDialogShower.Show();
        }

        public void CloseEnterKey()
        {
            EnsureInitialized();

            _navigator.CloseByInstance(ContainerViewModel);
            _containerViewVisible = false;
        }

        /// <summary>
        /// Runs the action at once, with the key field disabled meanwhile; the field's previous
        /// state comes back afterwards, also when the action throws.
        /// </summary>
        public void ExecuteInDisabledKeyEnterContext(Action action)
        {
            EnsureInitialized();

            IEnterKeyViewModel enterKeyViewModel = ContainerViewModel.EnterKeyViewModel;
            bool wasDisabled = enterKeyViewModel.IsEnterKeyFieldDisabled;
            enterKeyViewModel.IsEnterKeyFieldDisabled = true;
            try
            {
                action();
            }
            finally
            {
                enterKeyViewModel.IsEnterKeyFieldDisabled = wasDisabled;
            }
        }

        private void InitializeOfferViewModel(IOfferViewModelBase offerViewModel, IOfferResultHandler handler)
        {
            offerViewModel.OnAlreadyHaveKeyButtonClicked += handler.HandleAlreadyHaveKey;
            offerViewModel.OnPayPalButtonClicked += handler.HandlePayWithPayPal;
            offerViewModel.OnFastSpringButtonClicked += handler.HandlePayWithFastSpring;
        }

        /// <summary>
        /// The link handlers read the key from the container when clicked, so they use the current
        /// key entry and its latest text.
        /// </summary>
        private void InitializeEnterKeyViewModel(IEnterKeyResultHandler enterKeyHandler)
        {
            ContainerViewModel.EnterKeyViewModel = _packViewModelsFactory.CreateEnterKeyViewModel();
            ContainerViewModel.EnterKeyViewModel.OnAcceptButtonClicked += enterKeyHandler.HandleEnteredKeyAccept;
            ContainerViewModel.EnterKeyViewModel.PropertyChanged += (o, args) =>
            {
                if (args.PropertyName == nameof(IEnterKeyViewModel.Key))
                {
                    enterKeyHandler.HandleKeyChanged(ContainerViewModel.EnterKeyViewModel.Key);
                }
            };
            ContainerViewModel.EnterKeyViewModel.OnGetKeyLinkClicked += (o, args) => enterKeyHandler.HandleGetKeyLink();
            ContainerViewModel.EnterKeyViewModel.OnReactivateKeyClicked += (o, args) => enterKeyHandler.HandleReactivateKeyLink(
                ContainerViewModel.EnterKeyViewModel.Key);
            ContainerViewModel.EnterKeyViewModel.OnEnterKeyButtonClicked += (o, args) => enterKeyHandler.HandleEnteredKeyAccept(
                ContainerViewModel.EnterKeyViewModel.Key);
            ContainerViewModel.EnterKeyViewModel.OnGetFreeKeyClicked += (o, args) => enterKeyHandler.HandleGetFreeKeyLink(
                ContainerViewModel.EnterKeyViewModel.Key);
        }

        private void ShowInContainer(IViewModelWithVisibility viewModel)
        {
            ContainerViewModel.SwitchTo(viewModel);
            EnsureContainerViewVisible();
        }

        private void EnsureContainerViewVisible()
        {
            if (!_containerViewVisible)
            {
                _containerViewVisible = true;
                _navigator.NavigateTo(ContainerViewModel);
            }
        }

        private void EnsureInitialized()
        {
            if (!_isInitialized)
            {
                throw new InvalidOperationException("Not initialized");
            }
        }
    }
}
