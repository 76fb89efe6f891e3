/*
 * Drives the exit-offer screen, which is one container view model holding an offer page and an
 * enter-key page, both created by a factory and wired to result handlers. InitializeViewModels
 * must run exactly once, and every other public method first checks this, throwing
 * InvalidOperationException otherwise. The show methods switch the container to a page and call
 * the navigator only when the container is not already shown. Key validation results are pushed
 * into the enter-key page, and success is reported through a separate notify dialog.
 */
namespace Monetization.Services.KingLevel
{
	using System;

	using Common.DravotoDialogs;
	using Common.Services;

	using ResultHandlers;

	using ViewModels;

	public class ExitOfferSaleUiService : IExitOfferSaleUiService, IExitOfferSaleUiServiceSpy
	{
		private readonly IExitOfferSaleViewModelsFactory _exitOfferPackViewModelsFactory;

		private readonly INavigator _navigator;

		private readonly INotifyDialogShower _notifyDialogShower;

		/// <summary>
		/// Tracks whether the container has been handed to the navigator, so repeated show calls
		/// navigate only once. The close button and CloseEnterKey clear it.
		/// </summary>
		private bool _containerViewVisible;

		/// <summary>
		/// Set once by InitializeViewModels. It rejects a second initialization and any use before
		/// the view models exist.
		/// </summary>
		private bool _isInitialized;

		public ExitOfferSaleUiService(
			IExitOfferSaleViewModelsFactory exitOfferPackViewModelsFactory,
			INavigator navigator,
			INotifyDialogShower notifyDialogShower)
		{
			_exitOfferPackViewModelsFactory = exitOfferPackViewModelsFactory;
			_navigator = navigator;
			_notifyDialogShower = notifyDialogShower;
		}

		public IKingLevelStateViewModel ContainerViewModel
		{
			get;
			private set;
		}

		public void InitializeViewModels(IOfferResultHandler offerHandler, IEnterKeyResultHandler enterKeyHandler)
		{
			if (_isInitialized)
			{
				throw new InvalidOperationException("Already initialized");
			}

			// The flag is set before the factory calls, so if one of them throws, a retry still
			// fails with "Already initialized" instead of wiring a second time.
			_isInitialized = true;
			ContainerViewModel = _exitOfferPackViewModelsFactory.CreatePackContainerViewModel();

			InitializeOfferViewModel(offerHandler);
			InitializeEnterKeyViewModel(enterKeyHandler);

			// Subscribed in this order, so the offer handler's close logic runs before the
			// visibility flag is cleared.
			ContainerViewModel.OnCloseClicked += offerHandler.HandleClose;
			ContainerViewModel.OnCloseClicked += () => _containerViewVisible = false;
		}

		public void ApplyKeyValidationResult(Common.Tools.KeyValidationResult keyValidationResult)
		{
			EnsureInitialized();

			IEnterKeyViewModel enterKeyViewModel = ContainerViewModel.EnterKeyViewModel;
			// Key is assigned only when it differs, which avoids a redundant assignment that could
			// reach HandleKeyChanged through the PropertyChanged subscription made in
			// InitializeEnterKeyViewModel.
			if (!enterKeyViewModel.Key.Equals(keyValidationResult.Key))
			{
				enterKeyViewModel.Key = keyValidationResult.Key;
			}

			enterKeyViewModel.KeyValidationResult = keyValidationResult;
		}

		public void CloseEnterKey()
		{
			EnsureInitialized();

			// Closes the whole container, not just the key page, and then marks it hidden so the
			// next show navigates again.
			_navigator.CloseByInstance(ContainerViewModel);

			_containerViewVisible = false;
		}

		public void ShowEnterKey()
		{
			EnsureInitialized();

			ContainerViewModel.SwitchTo(ContainerViewModel.EnterKeyViewModel);
			EnsureContainerViewVisible();
		}

		public void ShowEnterKeyInstalled(string key)
		{
			EnsureInitialized();

			// Replaces the enter-key page with a fresh instance whose accept button closes the
			// container. The handlers wired during initialization stay on the previous instance.
			ContainerViewModel.EnterKeyViewModel = _exitOfferPackViewModelsFactory.CreateEnterKeyViewModel();
			ContainerViewModel.EnterKeyViewModel.OnAcceptButtonClicked += s => CloseEnterKey();
			ContainerViewModel.EnterKeyViewModel.Key = key;
			ContainerViewModel.EnterKeyViewModel.IsEnterKeyFieldDisabled = true;

			// Builds a result marking the given key valid, with every other flag false, and sends
			// it through the same path as external results.
			ApplyKeyValidationResult(
				new Common.Tools.KeyValidationResult(
					isKeyValid: true,
					emailInsteadOfKey: false,
					key: key,
					isKeyHacked: false,
					isUrlFallback: false,
					isKeyExpired: false));

			ContainerViewModel.SwitchTo(ContainerViewModel.EnterKeyViewModel);
			EnsureContainerViewVisible();
		}

		public void ShowOffer()
		{
			EnsureInitialized();

			ContainerViewModel.SwitchTo(ContainerViewModel.OfferViewModel);
			EnsureContainerViewVisible();
		}

		public void ShowSuccessDialog()
		{
			EnsureInitialized();

			_notifyDialogShower.Show();
		}

		private void EnsureInitialized()
		{
			if (!_isInitialized)
			{
				throw new InvalidOperationException("Not initialized");
			}
		}

		private void InitializeOfferViewModel(IOfferResultHandler offerHandler)
		{
			ContainerViewModel.OfferViewModel = _exitOfferPackViewModelsFactory.CreateOfferViewModel();
			ContainerViewModel.OfferViewModel.OnAlreadyHaveKeyButtonClicked += offerHandler.HandleAlreadyHaveKey;
			ContainerViewModel.OfferViewModel.OnPayPalButtonClicked += offerHandler.HandlePayWithPayPal;
			ContainerViewModel.OfferViewModel.OnFastSpringButtonClicked += offerHandler.HandlePayWithFastSpring;
		}

		private void InitializeEnterKeyViewModel(IEnterKeyResultHandler enterKeyHandler)
		{
			ContainerViewModel.EnterKeyViewModel = _exitOfferPackViewModelsFactory.CreateEnterKeyViewModel();
			ContainerViewModel.EnterKeyViewModel.OnAcceptButtonClicked += enterKeyHandler.HandleEnteredKeyAccept;
			// Forwards only changes to Key, reading the value from the container's current
			// enter-key page when the event fires.
			ContainerViewModel.EnterKeyViewModel.PropertyChanged += (o, args) =>
				{
					if (args.PropertyName == nameof(IEnterKeyViewModel.Key))
					{
						enterKeyHandler.HandleKeyChanged(ContainerViewModel.EnterKeyViewModel.Key);
					}
				};
			ContainerViewModel.EnterKeyViewModel.OnGetKeyLinkClicked += (o, args) => enterKeyHandler.HandleGetKeyLink();
			// These lambdas read the key from ContainerViewModel.EnterKeyViewModel at click time
			// rather than capturing it when wiring.
			ContainerViewModel.EnterKeyViewModel.OnReactivateKeyClicked += (o, args) => enterKeyHandler.HandleReactivateKeyLink(
				ContainerViewModel.EnterKeyViewModel.Key);
			ContainerViewModel.EnterKeyViewModel.OnEnterKeyButtonClicked += (o, args) => enterKeyHandler.HandleEnteredKeyAccept(
				ContainerViewModel.EnterKeyViewModel.Key);
			ContainerViewModel.EnterKeyViewModel.OnGetFreeKeyClicked += (o, args) => enterKeyHandler.HandleGetFreeKeyLink(
				ContainerViewModel.EnterKeyViewModel.Key);
		}

		private void EnsureContainerViewVisible()
		{
			// The navigator is called only when the flag goes from false to true. While the
			// container is visible, switching pages relies on SwitchTo alone.
			if (!_containerViewVisible)
			{
				_containerViewVisible = true;
				_navigator.NavigateTo(ContainerViewModel);
			}
		}
	}
}
