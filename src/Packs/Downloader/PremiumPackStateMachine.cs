using System;
using Common.Tools;
using Stateless;

namespace Monetization.Packs.Downloader
{
    /// <summary>
    /// Drives the premium pack sale: offer, discount offer and key entry. States carrying a
    /// FromDiscount suffix remember that the discount was already shown, so closing them ends
    /// the flow instead of showing the discount again.
    /// The barrier may come first, and declining the sale ends with the gift.
    /// </summary>
    public class PremiumPackStateMachine : PackStateMachineBase<PremiumPackSellingState, PremiumPackStateMachineTrigger>, IPremiumPackStateMachine
    {
        public event EventHandler BarrierShow;
        public event EventHandler GiftShow;
        public event EventHandler<OfferShownEventArgs> OfferShow;
        public event EventHandler DiscountOfferShow;

        public PremiumPackStateMachine(IExecutor wrapper, PremiumPackSellingState initial = PremiumPackSellingState.Initial)
            : base(wrapper, initial, PremiumPackStateMachineTrigger.SuccessDialogOkClicked, PremiumPackStateMachineTrigger.CompletedEventFired)
        {
            // From Initial the flow starts at the offer, at the barrier or, when a key is already
            // installed, at the installed-key screen.
            Machine
                .Configure(PremiumPackSellingState.Initial)
                .Permit(PremiumPackStateMachineTrigger.OfferShow, PremiumPackSellingState.Offer)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyInstalledShow, PremiumPackSellingState.EnterKeyInstalled)
                .Permit(PremiumPackStateMachineTrigger.BarrierShow, PremiumPackSellingState.Barrier);

            // Accepting the barrier shows the offer; closing it declines the sale, which leads to
            // the gift.
            Machine
                .Configure(PremiumPackSellingState.Barrier)
                .Permit(PremiumPackStateMachineTrigger.OfferShow, PremiumPackSellingState.Offer)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.GiftStateRouter)
                .OnEntry(OnBarrierShow);

            // Closing the first offer leads to the discount offer instead of ending the flow.
            Machine
                .Configure(PremiumPackSellingState.Offer)
                .Permit(PremiumPackStateMachineTrigger.OfferPayPalButtonClicked, PremiumPackSellingState.OpenPayPalUrl)
                .Permit(PremiumPackStateMachineTrigger.OfferFastSpringButtonClicked, PremiumPackSellingState.OpenFastSpringUrl)
                .Permit(PremiumPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, PremiumPackSellingState.EnterKey)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // The discount is the last chance: closing it declines the sale and leads to the gift,
            // and its branches go to FromDiscount states.
            Machine
                .Configure(PremiumPackSellingState.DiscountOffer)
                .Permit(PremiumPackStateMachineTrigger.OfferPayPalButtonClicked, PremiumPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.OfferFastSpringButtonClicked, PremiumPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, PremiumPackSellingState.EnterKeyFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.GiftStateRouter)
                .OnEntry(OnDiscountOfferShow);

            // Entry actions are bound to the parameterized trigger so the offer passed to Fire
            // reaches the handler; firing without parameters would fail on extraction.
            Machine
                .Configure(PremiumPackSellingState.OpenPayPalUrl)
                .Permit(PremiumPackStateMachineTrigger.UrlOpened, PremiumPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // After payment opens, key entry goes to the FromDiscount variant so that closing does
            // not show the discount twice.
            Machine
                .Configure(PremiumPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.UrlOpened, PremiumPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            Machine
                .Configure(PremiumPackSellingState.OpenFastSpringUrl)
                .Permit(PremiumPackStateMachineTrigger.UrlOpened, PremiumPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            Machine
                .Configure(PremiumPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.UrlOpened, PremiumPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Get key returns to the offer; closing moves on to the discount offer.
            Machine
                .Configure(PremiumPackSellingState.EnterKey)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.DiscountOffer)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyTyping, PremiumPackSellingState.EnterKeyTyping)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyGetKey, PremiumPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // Get key goes back to the discount offer, and closing declines the sale.
            Machine
                .Configure(PremiumPackSellingState.EnterKeyFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.GiftStateRouter)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyTyping, PremiumPackSellingState.EnterKeyTypingFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyGetKey, PremiumPackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // Reentry lets each keystroke fire EnterKeyTyping again and raise the typing event
            // with the new key.
            Machine
                .Configure(PremiumPackSellingState.EnterKeyTyping)
                .PermitReentry(PremiumPackStateMachineTrigger.EnterKeyTyping)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.DiscountOffer)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyAccept, PremiumPackSellingState.EnterKeyAccept)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyGetKey, PremiumPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Both typing states lead to the same EnterKeyAccept state, so after acceptance the
            // discount origin is no longer known.
            Machine
                .Configure(PremiumPackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(PremiumPackStateMachineTrigger.EnterKeyTyping)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.GiftStateRouter)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyAccept, PremiumPackSellingState.EnterKeyAccept)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyGetKey, PremiumPackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Accepting requires the key as a parameter; the success dialog follows only when the
            // outer code fires SuccessDialogShow.
            Machine
                .Configure(PremiumPackSellingState.EnterKeyAccept)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.Completed)
                .Permit(PremiumPackStateMachineTrigger.SuccessDialogShow, PremiumPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Closing the installed-key screen returns to Initial without passing through
            // Completed, so Completed is not raised.
            Machine
                .Configure(PremiumPackSellingState.EnterKeyInstalled)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            Machine
                .Configure(PremiumPackSellingState.SuccessDialog)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.Completed)
                .Permit(PremiumPackStateMachineTrigger.SuccessDialogOkClicked, PremiumPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // Every close that declines the sale comes here, and the router moves on to the gift at
            // once. After a purchase Completed follows without the gift.
            Machine
                .Configure(PremiumPackSellingState.GiftStateRouter)
                .Permit(PremiumPackStateMachineTrigger.GiftShow, PremiumPackSellingState.GiftShow)
                .Permit(PremiumPackStateMachineTrigger.GiftSkip, PremiumPackSellingState.Completed)
                .OnEntry(OnGiftStateRouter);

            // The wizard shows the gift popup (or skips it when the gift is already obtained) and
            // reports nothing back, so the flow completes once the event has been raised.
            Machine
                .Configure(PremiumPackSellingState.GiftShow)
                .Permit(PremiumPackStateMachineTrigger.GiftWasShown, PremiumPackSellingState.Completed)
                .OnEntry(OnGiftShow);

            // Completed resets itself to Initial through CompletedEventFired, which the entry
            // action fires.
            Machine
                .Configure(PremiumPackSellingState.Completed)
                .Permit(PremiumPackStateMachineTrigger.CompletedEventFired, PremiumPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// The offer counts as shown after the barrier when the barrier was accepted to reach it.
        /// </summary>
        private void OnOfferShow(StateMachine<PremiumPackSellingState, PremiumPackStateMachineTrigger>.Transition transition)
        {
            var afterBarrier = transition.Source == PremiumPackSellingState.Barrier;
            Executor.Execute(() => OfferShow?.Invoke(this, new OfferShownEventArgs(afterBarrier)));
        }

        private void OnBarrierShow()
        {
            Executor.Execute(() => BarrierShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnGiftStateRouter()
        {
            Executor.Execute(() => Fire(PremiumPackStateMachineTrigger.GiftShow));
        }

        private void OnGiftShow()
        {
            Executor.Execute(() =>
            {
                GiftShow?.Invoke(this, EventArgs.Empty);
                Fire(PremiumPackStateMachineTrigger.GiftWasShown);
            });
        }

        private void OnDiscountOfferShow()
        {
            Executor.Execute(() => DiscountOfferShow?.Invoke(this, EventArgs.Empty));
        }
    }
}
