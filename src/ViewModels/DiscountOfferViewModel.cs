using System;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    /// <summary>
    /// The discount ("giraffe") offer: one offer with two payment buttons and a countdown that
    /// runs while the view is shown. Without a countdown model the time stays zero.
    /// </summary>
    public class DiscountOfferViewModel : SingleOfferViewModelBase, IDiscountOfferViewModel
    {
        private readonly ICountdownModel _countdownModel;

        private TimeSpan _countdownTime;

        public DiscountOfferViewModel(IOffer offer, IDiscountOfferTextProvider textProvider,
            IPaymentsButtonTextProvider paymentsButtonTextProvider, ICountdownModel countdownModel)
            : base(offer, paymentsButtonTextProvider.PayPalButtonText, paymentsButtonTextProvider.FastspringButtonText)
        {
            TextProvider = textProvider;
            _countdownModel = countdownModel;
            if (_countdownModel != null)
            {
                _countdownModel.CountdownTimeChanged += time => CountdownTime = time;
            }
        }

        public IDiscountOfferTextProvider TextProvider { get; }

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
        /// switch, so only a change of visibility starts or stops it.
        /// </summary>
        protected override void OnVisibilityChanged()
        {
            if (_countdownModel == null)
            {
                return;
            }
            if (IsVisible)
            {
                _countdownModel.StartCountdown();
            }
            else
            {
                _countdownModel.StopCountdown();
            }
        }
    }
}
