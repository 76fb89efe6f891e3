using System;
using System.Windows.Input;
using Common.Commands;
using Monetization.Model;
using Monetization.Services.TextProviders.InApp;

namespace Monetization.ViewModels
{
    /// <summary>
    /// The in-app payment window. Its view reports the page's progress through these commands,
    /// which drive the model: loading starts the model's timeout, a loaded page ends it with
    /// success, and closing the window ends it without an event. The loading animation shows
    /// until the page has loaded.
    /// </summary>
    public class InAppPaymentViewModel : ViewModelBase, IInAppPaymentViewModel
    {
        private readonly InAppPaymentModel _model;

        private bool _isAnimationVisible = true;

        public InAppPaymentViewModel(IInAppPaymentTextProvider textProvider, InAppPaymentModel model)
        {
            _model = model;
            Title = textProvider.Title;
            TargetUrl = new Uri(model.TargetLink);
            LoadingStartedCommand = new DelegateCommand(_model.StartOpeningInApp);
            LoadCompletedCommand = new DelegateCommand(() =>
            {
                IsAnimationVisible = false;
                _model.LoadCompleted();
            });
            ClosedCommand = new DelegateCommand(_model.InAppClosed);
        }

        public string Title { get; }

        public Uri TargetUrl { get; }

        public bool IsAnimationVisible
        {
            get
            {
                return _isAnimationVisible;
            }
            set
            {
                _isAnimationVisible = value;
                OnPropertyChanged(nameof(IsAnimationVisible));
            }
        }

        public ICommand LoadingStartedCommand { get; }

        public ICommand LoadCompletedCommand { get; }

        public ICommand ClosedCommand { get; }

        /// <summary>
        /// Called by the view when the page reports the payment system the user chose.
        /// </summary>
        public void SelectPaymentSystem(string paymentSystem)
        {
            _model.SelectPaymentSystem(paymentSystem);
        }
    }
}
