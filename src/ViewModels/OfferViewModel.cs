/*
 * Presents a set of purchase offers, each with a distinct type, and tracks which one is selected.
 * The PayPal, FastSpring and already-have-key buttons are turned into events; the two pay events
 * carry the selected offer. The constructor validates the offers, picks a price layout from their
 * count, makes the view visible and copies static texts from the two text providers. Showing the
 * view resets the selection. Hiding it clears the busy flag that a pay click sets.
 */
namespace Monetization.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    using Common.Commands;

    using Monetization.Payments;
    using Monetization.Services.TextProviders.PackForms;
    using Monetization.Services.TextProviders.PackFeatures;
    using Model;

    public class OfferViewModel : ViewModelBase, IOfferViewModel
    {
        private List<string> _packFeatures;

        public event Action<IOffer> OnPayPalButtonClicked;

        public event Action<IOffer> OnFastSpringButtonClicked;

        public event Action OnAlreadyHaveKeyButtonClicked;

        public PaymentButtonCountsVariants PaymentButtonCountsVariant { get; } = PaymentButtonCountsVariants.TwoButtons;

        public OfferViewModel(
            IEnumerable<IOffer> offers,
            IPackFormsTextProvider formsTextProvider,
			IPackFeaturesTextProvider featuresTextProvider)
        {
            if (offers == null)
            {
                throw new ArgumentNullException(nameof(offers));
            }

            // Reuses the array when one is passed, so the sequence is not enumerated more than
            // once.
            var offerArray = offers as IOffer[] ?? offers.ToArray();
            // Two offers of the same type give a length of 2 but only 1 distinct type, and this
            // throws. Distinct types are needed because selection finds offers by type with First.
            if (offerArray.Length != offerArray.Select(o => o.Type).Distinct().Count())
            {
                throw new ArgumentException("Offers should have distinct types");
            }

            // Exactly three offers use the two-price layout; any other count, including one or
            // two, uses a single price.
            OfferPricesViewType = offerArray.Length == 3 ? OfferPricesViewType.TwoPrices : OfferPricesViewType.SinglePrice;
            Offers = offerArray;
            // This is null when no MonthlyFree offer exists. Setting IsVisible on the next line
            // then selects the first offer instead.
            SelectedOffer = Offers.FirstOrDefault(o => o.Type == OfferType.MonthlyFree);

            IsVisible = true;

            TitleLabelText = formsTextProvider.PurchaseBodyTopText;
            DescriptionLabelText = formsTextProvider.PurchaseBodyDescriptionText;
            AdditionalDescriptionLabelText = formsTextProvider.PurchaseBodyAdditionalDescriptionText;
            PayPalButtonText = formsTextProvider.PayPalButtonText;
            FastspringButtonText = formsTextProvider.FastspringButtonText;

            ExtraFeaturesTitleLabelText = featuresTextProvider.ExtraFeaturesTitle;
            PackFeatures = featuresTextProvider.PackFeatures;
        }

        /// <summary>
        /// A new command instance is built on every read rather than cached.
        /// </summary>
        public ICommand PayPalCommand => new DelegateCommand(PayPalCommandExecute);

        public ICommand FastSpringCommand => new DelegateCommand(FastSpringCommandExecute);

        public ICommand AlreadyHaveKeyCommand => new DelegateCommand(AlreadyHaveKeyCommandExecute);

        public OfferPricesViewType OfferPricesViewType { get; }

        public string TitleLabelText { get; }

        public string DescriptionLabelText { get; }

        public string AdditionalDescriptionLabelText { get; }

        public string ExtraFeaturesTitleLabelText { get; }

        public string PayPalButtonText { get; }

        public string FastspringButtonText { get; }

        public IEnumerable<IOffer> Offers { get; }

        public IOffer SelectedOffer { get; private set; }

        public OfferType SelectedOfferType
        {
            // Construction makes the view visible, which selects an offer, so SelectedOffer is set
            // once the constructor returns.
            get { return SelectedOffer.Type; }
            // Selection goes through SelectOffer, which throws InvalidOperationException when no
            // offer has the given type.
            set { SelectOffer(value); }
        }

        private bool _isVisible = false;

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;

                // Each time the view is shown it resets to MonthlyFree, or to the first offer when
                // the list has none. Hiding it clears IsBusy, which pay clicks leave set.
                if (_isVisible)
                {
                    // An empty offer list passes the constructor's checks, but First then throws
                    // InvalidOperationException, so at least one offer is required.
                    SelectedOfferType = Offers.Any(o => o.Type == OfferType.MonthlyFree) ? OfferType.MonthlyFree : Offers.First().Type;
                }

                if (!_isVisible)
                {
                    IsBusy = false;
                }

                OnPropertyChanged(nameof(IsVisible));
                OnPropertyChanged(nameof(OfferPricesViewType));
            }
        }

        private bool _isBusy = false;

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public bool IsPackFeaturesVisible => PackFeatures != null && PackFeatures.Count > 0;

        public List<string> PackFeatures
        {
            get { return _packFeatures; }
            set
            {
                _packFeatures = value;
                OnPropertyChanged(nameof(PackFeatures));
                OnPropertyChanged(nameof(IsPackFeaturesVisible));
            }
        }

        private void PayPalCommandExecute()
        {
            // Set before raising the event so the view shows a busy state while the handler runs;
            // it stays set until the view is hidden.
            IsBusy = true;
            OnPayPalButtonClicked?.Invoke(SelectedOffer);
        }

        private void FastSpringCommandExecute()
        {
            IsBusy = true;
            OnFastSpringButtonClicked?.Invoke(SelectedOffer);
        }

        private void AlreadyHaveKeyCommandExecute()
        {
            OnAlreadyHaveKeyButtonClicked?.Invoke();
        }

        private void SelectOffer(OfferType offerType)
        {
            // Both notifications are raised so bindings to the type and to the offer object stay
            // in step.
            SelectedOffer = Offers.First(o => o.Type == offerType);
            OnPropertyChanged(nameof(SelectedOfferType));
            OnPropertyChanged(nameof(SelectedOffer));
        }
    }
}
