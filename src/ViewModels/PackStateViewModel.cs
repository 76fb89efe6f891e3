/*
 * Hosts the offer, discount-offer and enter-key view models in one container, which are assigned
 * from outside. SwitchTo hides all of them, then shows the requested one. The close command hides
 * all of them before raising CloseClicked. Any child left null is skipped when hiding.
 */
namespace Monetization.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    using Dravoto.CustomControls.Commands;

    using Services.DesignProviders;
    using Services.TextProviders.PackForms;
    using Model;

    public class PackStateViewModel : ViewModelBase, IPackStateViewModel
    {
        private readonly IPackFormsTextProvider _textProvider;
        private readonly IOfferDesignProvider _offerDesignProvider;

        public PackStateViewModel(IPackFormsTextProvider textProvider, IOfferDesignProvider offerDesignProvider)
        {
            _textProvider = textProvider;
            _offerDesignProvider = offerDesignProvider;
        }

        public string Title => _textProvider.PurchaseHeader;

        /// <summary>
        /// Asks the provider again on every read, with no caching.
        /// </summary>
        public OfferDesign OfferDesign => _offerDesignProvider.GetOfferDesign();

        public IOfferViewModel OfferViewModel { get; set; }
        public IDiscountOfferViewModel DiscountOfferViewModel { get; set; }
        public IEnterKeyViewModel EnterKeyViewModel { get; set; }

        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        /// <summary>
        /// Rebuilt on every read, so it always reflects the current child properties and may
        /// contain null entries.
        /// </summary>
        private IEnumerable<IViewModelWithVisibility> ContentViewModels =>
            new IViewModelWithVisibility[] { OfferViewModel, DiscountOfferViewModel, EnterKeyViewModel};

        private DelegateCommand _closeCommand;
        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(ExecuteCloseCommand));

        public event Action CloseClicked;

        private void ExecuteCloseCommand()
        {
            HideViewModels(ContentViewModels);
            CloseClicked?.Invoke();
        }

        public void SwitchTo(IViewModelWithVisibility viewModel)
        {
            // Rejects any view model that is not currently assigned to one of the three child
            // properties.
            if (!ContentViewModels.Contains(viewModel))
            {
                throw new ArgumentException("This view model does not contain view model to switch");
            }

            HideViewModels(ContentViewModels);

            viewModel.IsVisible = true;
            // Switching can change which child is visible, so bindings to IsAnimalVisible and
            // Title are told to refresh.
            OnPropertyChanged(nameof(IsAnimalVisible));
            OnPropertyChanged(nameof(Title));
        }

        /// <summary>
        /// True only while the discount offer is assigned and currently visible.
        /// </summary>
        public bool IsAnimalVisible => DiscountOfferViewModel != null && DiscountOfferViewModel.IsVisible;

        private void HideViewModels(IEnumerable<IViewModelWithVisibility> viewModels)
        {
            foreach (var viewModel in viewModels)
            {
                if (viewModel != null)
                    viewModel.IsVisible = false;
            }
        }
    }
}
