using System;
using System.Windows.Input;
using Common.Commands;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    /// <summary>
    /// The discount ("giraffe") offer: one offer with two payment buttons and a countdown that
    /// runs while the view is shown. Without a countdown model the time stays zero.
    /// </summary>
    public class DiscountOfferViewModel : ViewModelBase, IDiscountOfferViewModel
    {
        private readonly ICountdownModel _countdownModel;

        private bool _isVisible;
        private bool _isBusy;
        private TimeSpan _countdownTime;

        public DiscountOfferViewModel(IOffer offer, IDiscountOfferTextProvider textProvider,
            IPaymentsButtonTextProvider paymentsButtonTextProvider, ICountdownModel countdownModel)
        {
            Offer = offer;
            TextProvider = textProvider;
            PayPalButtonText = paymentsButtonTextProvider.PayPalButtonText;
            FastspringButtonText = paymentsButtonTextProvider.FastspringButtonText;
            _countdownModel = countdownModel;
            if (_countdownModel != null)
            {
                _countdownModel.CountdownTimeChanged += time => CountdownTime = time;
            }
        }

        public event Action<IOffer> OnPayPalButtonClicked;

        public event Action<IOffer> OnFastSpringButtonClicked;

        public event Action OnAlreadyHaveKeyButtonClicked;

        public IOffer Offer { get; }

        public IDiscountOfferTextProvider TextProvider { get; }

        public PaymentButtonCountsVariants PaymentButtonCountsVariant { get; } = PaymentButtonCountsVariants.TwoButtons;

        public string PayPalButtonText { get; }

        public string FastspringButtonText { get; }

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

        public ICommand AlreadyHaveKeyCommand => new DelegateCommand(() => OnAlreadyHaveKeyButtonClicked?.Invoke());

        public TimeSpan CountdownTime
        {
            get
            {
                return _countdownTime;
            }
            private set
            {
                _countdownTime = value;
                OnPropertyChanged(nameof(CountdownTime));
            }
        }

        /// <summary>
        /// Showing starts the countdown and hiding stops it; the containers hide every view on each
        /// switch, so only a change of visibility starts or stops it. Hiding also clears IsBusy.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                bool changed = _isVisible != value;
                _isVisible = value;
                if (!_isVisible)
                {
                    IsBusy = false;
                }

                if (changed && _countdownModel != null)
                {
                    if (_isVisible)
                    {
                        _countdownModel.StartCountdown();
                    }
                    else
                    {
                        _countdownModel.StopCountdown();
                    }
                }

                OnPropertyChanged(nameof(IsVisible));
            }
        }

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }
    }
}
