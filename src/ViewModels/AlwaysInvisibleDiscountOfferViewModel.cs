/*
 * Null object for the discount slot. A container can host it and wire it like a real discount
 * offer, but every subscription is discarded, each command refuses to run and the view cannot be
 * made visible.
 */
using System;
using System.Windows.Input;
using Common.Commands;
using Monetization.Payments;
using Monetization.Services.TextProviders;

namespace Monetization.ViewModels
{
    /// <summary>
    /// Fills the discount slot of wizards that have no discount offer: it never becomes visible,
    /// has no offer and raises no events.
    /// </summary>
    public class AlwaysInvisibleDiscountOfferViewModel : ViewModelBase, IDiscountOfferViewModel
    {
        /// <summary>
        /// Empty accessors drop the subscriptions made by InitializeOfferViewModel, so the handler
        /// is never called and never referenced.
        /// </summary>
        public event Action<IOffer> OnPayPalButtonClicked
        {
            add { }
            remove { }
        }

        public event Action<IOffer> OnFastSpringButtonClicked
        {
            add { }
            remove { }
        }

        public event Action OnAlreadyHaveKeyButtonClicked
        {
            add { }
            remove { }
        }

        public IOffer Offer => null;

        public IDiscountOfferTextProvider TextProvider => null;

        public TimeSpan CountdownTime => TimeSpan.Zero;

        /// <summary>
        /// One command per instance, shared by all three command properties; its can-execute
        /// returns false, so bound buttons stay disabled and the empty action never runs.
        /// </summary>
        public ICommand PayPalCommand { get; } = new DelegateCommand(() => { }, () => false);

        public ICommand FastSpringCommand => PayPalCommand;

        public ICommand AlreadyHaveKeyCommand => PayPalCommand;

        /// <summary>
        /// Writes are ignored.
        /// </summary>
        public bool IsVisible
        {
            // Fixed at false, so a container that switches to this view still shows nothing.
            get { return false; }
            set { }
        }

        /// <summary>
        /// Unlike the other members, this is ordinary stored state, so a write reads back.
        /// </summary>
        public bool IsBusy { get; set; }

        public PaymentButtonCountsVariants PaymentButtonCountsVariant { get; } = PaymentButtonCountsVariants.TwoButtons;

        public string PayPalButtonText => string.Empty;

        public string FastspringButtonText => string.Empty;
    }
}
