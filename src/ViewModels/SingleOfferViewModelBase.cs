/*
 * Holds one offer for a view with two payment buttons and an already-have-key button, and passes
 * each click out as an event; the payment events carry the offer. A payment click sets IsBusy
 * before raising its event, and setting IsVisible to false clears IsBusy, so the busy state lasts
 * from a click until the view is hidden. Subclasses add their own texts and may override
 * OnVisibilityChanged, which runs only when IsVisible actually changes.
 */
using System;
using System.Windows.Input;
using Common.Commands;
using Monetization.Payments;

namespace Monetization.ViewModels
{
    /// <summary>
    /// One offer with two payment buttons and the already-have-key button. Like ExitOfferViewModel,
    /// a pay click marks it busy until it is hidden.
    /// </summary>
    public abstract class SingleOfferViewModelBase : ViewModelBase, IOfferViewModelBase
    {
        private bool _isVisible;
        private bool _isBusy;

        protected SingleOfferViewModelBase(IOffer offer, string payPalButtonText, string fastspringButtonText)
        {
            Offer = offer;
            PayPalButtonText = payPalButtonText;
            FastspringButtonText = fastspringButtonText;
        }

        public event Action<IOffer> OnPayPalButtonClicked;

        public event Action<IOffer> OnFastSpringButtonClicked;

        public event Action OnAlreadyHaveKeyButtonClicked;

        public IOffer Offer { get; }

        /// <summary>
        /// Fixed at TwoButtons for every subclass, since the property has only this initialiser and
        /// no setter.
        /// </summary>
        public PaymentButtonCountsVariants PaymentButtonCountsVariant { get; } = PaymentButtonCountsVariants.TwoButtons;

        public string PayPalButtonText { get; }

        public string FastspringButtonText { get; }

        /// <summary>
        /// Each read of the property builds a new command; IsBusy is set before the event, so
        /// handlers already see the view as busy.
        /// </summary>
        public ICommand PayPalCommand => new DelegateCommand(() =>
        {
            IsBusy = true;
            OnPayPalButtonClicked?.Invoke(Offer);
        });

        public ICommand FastSpringCommand => new DelegateCommand(() =>
        {
            IsBusy = true;
            OnFastSpringButtonClicked?.Invoke(Offer);
        });

        /// <summary>
        /// Only the payment clicks mark the view busy; this one does not.
        /// </summary>
        public ICommand AlreadyHaveKeyCommand => new DelegateCommand(() => OnAlreadyHaveKeyButtonClicked?.Invoke());

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                // Compared before the assignment, which would lose the old value; this flag alone
                // decides whether OnVisibilityChanged runs.
                bool changed = _isVisible != value;
                _isVisible = value;
                // Hiding always clears IsBusy, even when already hidden; showing leaves it as it
                // is. Example: a PayPal click sets IsBusy true, then IsVisible = false sets it
                // back to false, runs OnVisibilityChanged and raises PropertyChanged.
                if (!_isVisible)
                {
                    IsBusy = false;
                }
                if (changed)
                {
                    OnVisibilityChanged();
                }
                // Raised on every set, even when the value did not change.
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        /// <summary>
        /// Runs when the view is shown or hidden, not when IsVisible is set to the value it has.
        /// </summary>
        protected virtual void OnVisibilityChanged()
        {
        }

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                // No equality check, so every set raises PropertyChanged.
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }
    }
}
