/*
 * Owns the single enter-key view model. InitializeViewModel must be called exactly once: it
 * creates the view model from the text provider and wires its accept, key-change, cancel and
 * reactivate events to the result handler. Afterwards ShowEnterKey and CloseEnterKey open and
 * close it through the navigator, and ApplyKeyValidationResult pushes a validation outcome into
 * it. Each of these throws if initialization has not happened.
 */
using System;
using Common.Services;
using Common.Tools;
using Monetization.ResultHandlers;
using Monetization.Services.TextProviders;
using Monetization.ViewModels;

namespace Monetization.Services
{
    public class AlreadyHaveKeyUiService : IAlreadyHaveKeyUiService, IAlreadyHaveKeyUiServiceSpy
    {
        private bool _isInitialized;
        private readonly INavigator _navigator;
        public IAlreadyHaveKeyViewModel AlreadyHaveKeyViewModel { get; private set; }

        public AlreadyHaveKeyUiService(INavigator navigator)
        {
            _navigator = navigator;
        }

        public void InitializeViewModel(IAlreadyHaveKeyTextProvider textProvider, IAlreadyHaveKeyResultHandler resultHandler)
        {
            // A second initialization throws instead of creating a second view model with
            // duplicate handlers.
            if (_isInitialized)
            {
                throw new InvalidOperationException("Already initialized");
            }

            _isInitialized = true;
            AlreadyHaveKeyViewModel = new AlreadyHaveKeyViewModel(textProvider);
            AlreadyHaveKeyViewModel.OnAcceptButtonClicked += resultHandler.HandleEnteredKeyAccept;
            AlreadyHaveKeyViewModel.OnKeyPropertyChanged += resultHandler.HandleKeyChanged;
            AlreadyHaveKeyViewModel.OnCancel += resultHandler.HandleCancel;
            AlreadyHaveKeyViewModel.OnReactivateLinkClicked += resultHandler.HandleReactivateKey;
        }


        public void ShowEnterKey()
        {
            EnsureInitialized();
            _navigator.NavigateTo(AlreadyHaveKeyViewModel);
        }

        public void CloseEnterKey()
        {
            EnsureInitialized();
            _navigator.CloseByInstance(AlreadyHaveKeyViewModel);
        }

        public void ApplyKeyValidationResult(KeyValidationResult keyValidationResult)
        {
            EnsureInitialized();
            // The key is written only when the result's key differs, and then the result is set,
            // so the view model ends up holding the validated key and its result together.
            if (!AlreadyHaveKeyViewModel.Key.Equals(keyValidationResult.Key))
            {
                AlreadyHaveKeyViewModel.Key = keyValidationResult.Key;
            }

            AlreadyHaveKeyViewModel.KeyValidationResult = keyValidationResult;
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
