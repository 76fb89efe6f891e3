using System;
using Common.DravotoDialogs;
using Common.Services;
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.ViewModels;

namespace Monetization.Services
{
    /// <summary>
    /// The part shared by the sale UI services whose container window hosts the offers and the key
    /// entry: initialization, showing the container, the key entry and the success dialog. A
    /// derived service creates the container and its offers and reaches the container's key entry,
    /// view switch and close event.
    /// InitializeViewModels must run exactly once before the other members that use the container.
    /// </summary>
    public abstract class PackSaleUiServiceBase<TContainer> where TContainer : class
    {
        private readonly INavigator _navigator;
        private readonly INotifyDialogShower _notifyDialogShower;

        /// <summary>
        /// Whether the container is on screen, so NavigateTo is called once per showing.
        /// </summary>
        private bool _containerViewVisible;

        private bool _isInitialized;

        private IEnterKeyResultHandler _enterKeyHandler;

        protected PackSaleUiServiceBase(INavigator navigator, INotifyDialogShower notifyDialogShower)
        {
            _navigator = navigator;
            _notifyDialogShower = notifyDialogShower;
        }

        public TContainer ContainerViewModel { get; private set; }

        /// <summary>
        /// The container's key entry.
        /// </summary>
        protected abstract IEnterKeyViewModel EnterKeyViewModel { get; set; }

        public void InitializeViewModels(IOfferResultHandler handler, IEnterKeyResultHandler enterKeyHandler)
        {
            if (_isInitialized)
            {
                throw new InvalidOperationException("Already initialized");
            }

            _isInitialized = true;
            _enterKeyHandler = enterKeyHandler;
            ContainerViewModel = CreateContainerViewModel();

            InitializeOfferViewModels(handler);
            InitializeEnterKeyViewModel(enterKeyHandler);

            // The window closes itself. The flag is reset before the handler runs, so a view the
            // handler shows next (the discount offer after the offer) navigates again, whether the
            // state machine raises its events at once or later.
            AddCloseHandler(() => _containerViewVisible = false);
            AddCloseHandler(handler.HandleClose);
        }

        public void ShowEnterKey()
        {
            EnsureInitialized();

            ShowInContainer(EnterKeyViewModel);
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

            var enterKeyViewModel = CreateEnterKeyViewModel();
            Action endInstalledScreen = () =>
            {
                CloseEnterKey();
                _enterKeyHandler.HandleClose();
            };
            enterKeyViewModel.OnAcceptButtonClicked += k => endInstalledScreen();
            enterKeyViewModel.OnEnterKeyButtonClicked += (o, args) => endInstalledScreen();
            EnterKeyViewModel = enterKeyViewModel;
            SwitchTo(enterKeyViewModel);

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

            IEnterKeyViewModel enterKeyViewModel = EnterKeyViewModel;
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

            IEnterKeyViewModel enterKeyViewModel = EnterKeyViewModel;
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

        protected abstract TContainer CreateContainerViewModel();

        protected abstract IEnterKeyViewModel CreateEnterKeyViewModel();

        /// <summary>
        /// Creates the container's offer view models and wires each with InitializeOfferViewModel.
        /// </summary>
        protected abstract void InitializeOfferViewModels(IOfferResultHandler handler);

        protected abstract void AddCloseHandler(Action handler);

        protected abstract void SwitchTo(IViewModelWithVisibility viewModel);

        protected static void InitializeOfferViewModel(IOfferViewModelBase offerViewModel, IOfferResultHandler handler)
        {
            offerViewModel.OnAlreadyHaveKeyButtonClicked += handler.HandleAlreadyHaveKey;
            offerViewModel.OnPayPalButtonClicked += handler.HandlePayWithPayPal;
            offerViewModel.OnFastSpringButtonClicked += handler.HandlePayWithFastSpring;
        }

        protected void ShowInContainer(IViewModelWithVisibility viewModel)
        {
            SwitchTo(viewModel);
            EnsureContainerViewVisible();
        }

        protected void EnsureInitialized()
        {
            if (!_isInitialized)
            {
                throw new InvalidOperationException("Not initialized");
            }
        }

        /// <summary>
        /// The link handlers read the key from the container when clicked, so they use the current
        /// key entry and its latest text.
        /// </summary>
        private void InitializeEnterKeyViewModel(IEnterKeyResultHandler enterKeyHandler)
        {
            EnterKeyViewModel = CreateEnterKeyViewModel();
            EnterKeyViewModel.OnAcceptButtonClicked += enterKeyHandler.HandleEnteredKeyAccept;
            EnterKeyViewModel.PropertyChanged += (o, args) =>
            {
                if (args.PropertyName == nameof(IEnterKeyViewModel.Key))
                {
                    enterKeyHandler.HandleKeyChanged(EnterKeyViewModel.Key);
                }
            };
            EnterKeyViewModel.OnGetKeyLinkClicked += (o, args) => enterKeyHandler.HandleGetKeyLink();
            EnterKeyViewModel.OnReactivateKeyClicked += (o, args) => enterKeyHandler.HandleReactivateKeyLink(
                EnterKeyViewModel.Key);
            EnterKeyViewModel.OnEnterKeyButtonClicked += (o, args) => enterKeyHandler.HandleEnteredKeyAccept(
                EnterKeyViewModel.Key);
            EnterKeyViewModel.OnGetFreeKeyClicked += (o, args) => enterKeyHandler.HandleGetFreeKeyLink(
                EnterKeyViewModel.Key);
        }

        private void EnsureContainerViewVisible()
        {
            if (!_containerViewVisible)
            {
                _containerViewVisible = true;
                _navigator.NavigateTo(ContainerViewModel);
            }
        }
    }
}
