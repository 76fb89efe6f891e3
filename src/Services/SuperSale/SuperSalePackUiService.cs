using System;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services.SuperSale
{
    /// <summary>
    /// Shows the super sale in one container window, which hosts the bundle offer or the key
    /// entry; PackSaleUiService without the discount offer, barrier and gift.
    /// InitializeViewModels must run exactly once before the other members that use the container.
    /// </summary>
    public class SuperSalePackUiService : ISuperSalePackUiService, ISuperSalePackUiServiceSpy
    {
        private readonly ISuperSalePackViewModelsFactory _viewModelsFactory;
        private readonly INavigator _navigator;
        private readonly INotifyDialogShower _notifyDialogShower;

        /// <summary>
        /// Whether the container is on screen, so NavigateTo is called once per showing.
        /// </summary>
        private bool _containerViewVisible;

        private bool _isInitialized;

        private IEnterKeyResultHandler _enterKeyHandler;

        public SuperSalePackUiService(ISuperSalePackViewModelsFactory viewModelsFactory, INavigator navigator, INotifyDialogShower notifyDialogShower)
        {
            _viewModelsFactory = viewModelsFactory;
            _navigator = navigator;
            _notifyDialogShower = notifyDialogShower;
        }

        public ISuperSalePackStateViewModel ContainerViewModel { get; private set; }

        public void InitializeViewModels(IOfferResultHandler handler, IEnterKeyResultHandler enterKeyHandler)
        {
            if (_isInitialized)
            {
                throw new InvalidOperationException("Already initialized");
            }

            _isInitialized = true;
            _enterKeyHandler = enterKeyHandler;
            ContainerViewModel = _viewModelsFactory.CreatePackContainerViewModel();

            ContainerViewModel.OfferViewModel = _viewModelsFactory.CreateOfferViewModel();
            InitializeOfferViewModel(ContainerViewModel.OfferViewModel, handler);
            InitializeEnterKeyViewModel(enterKeyHandler);

            // The window closes itself. The flag is reset before the handler runs, so a view the
            // handler shows next navigates again, as in PackSaleUiService.
            ContainerViewModel.OnCloseClicked += () => _containerViewVisible = false;
            ContainerViewModel.OnCloseClicked += handler.HandleClose;
        }

        public void ShowOffer()
        {
            EnsureInitialized();

            ShowInContainer(ContainerViewModel.OfferViewModel);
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

            var enterKeyViewModel = _viewModelsFactory.CreateEnterKeyViewModel();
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

        private void InitializeOfferViewModel(ISingleOfferViewModel offerViewModel, IOfferResultHandler handler)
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
            ContainerViewModel.EnterKeyViewModel = _viewModelsFactory.CreateEnterKeyViewModel();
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
