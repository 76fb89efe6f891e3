/*
 * Shared members of the offer view models: PayPal, FastSpring and already-have-key commands with
 * matching events, a settable busy flag, a button count variant and the button texts.
 */
using System;
using System.Windows.Input;
using Monetization.Model;
using Monetization.Payments;

namespace Monetization.ViewModels
{
    public interface IOfferViewModelBase : IViewModelWithVisibility
    {
        #region Commands
        ICommand PayPalCommand { get; }
        ICommand FastSpringCommand { get; }
        ICommand AlreadyHaveKeyCommand { get; }
        #endregion

        /// <summary>
        /// The payment events pass the clicked IOffer, the same type that IOfferResultHandler's
        /// payment methods take.
        /// </summary>
        event Action<IOffer> OnPayPalButtonClicked;
        event Action<IOffer> OnFastSpringButtonClicked;
        event Action OnAlreadyHaveKeyButtonClicked;

        bool IsBusy { get; set; }

        PaymentButtonCountsVariants PaymentButtonCountsVariant { get; }

        string PayPalButtonText { get; }

        string FastspringButtonText { get; }
    }
}
