/*
 * Runs the subtitles pack sale as a Stateless graph set up in the constructor. The flow goes from
 * Offer to a payment page, key entry or the discount offer, and ends in Completed, which resets to
 * Initial. Triggers come in through the base's Fire, and states bound with OnEntryFrom need the
 * offer or key string as the first parameter. Its key entry states configure no referral trigger.
 * Any trigger outside a state's list makes Stateless reject it, and Fire then rethrows with the
 * trigger history.
 */
using System;
using Common.Tools;
using Monetization.Wizards;

namespace Monetization.Packs
{
    /// <summary>
    /// Drives the subtitles pack sale: offer, discount offer and key entry. States carrying a
    /// FromDiscount suffix remember that the discount was already shown, so closing them ends
    /// the flow instead of showing the discount again.
    /// </summary>
    public class SubtitlesPackStateMachine : PackStateMachineBase<SubtitlesPackSellingState, SubtitlesPackStateMachineTrigger>, ISubtitlesPackStateMachine
    {
        /// <summary>
        /// Raised on every entry into Offer, including a return through EnterKeyGetKey.
        /// </summary>
        public event EventHandler OfferShow;
        /// <summary>
        /// Raised on every entry into DiscountOffer.
        /// </summary>
        public event EventHandler DiscountOfferShow;

        /// <summary>
        /// A non-default initial state starts the flow there without running its entry action.
        /// </summary>
        public SubtitlesPackStateMachine(IExecutor wrapper, SubtitlesPackSellingState initial = SubtitlesPackSellingState.Initial)
            : base(wrapper, initial, SubtitlesPackStateMachineTrigger.SuccessDialogOkClicked, SubtitlesPackStateMachineTrigger.CompletedEventFired)
        {
            // Initial leads either to the sale or to EnterKeyInstalled, whose trigger must carry
            // the key.
            Machine
                .Configure(SubtitlesPackSellingState.Initial)
                .Permit(SubtitlesPackStateMachineTrigger.OfferShow, SubtitlesPackSellingState.Offer)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyInstalledShow, SubtitlesPackSellingState.EnterKeyInstalled);

            // Closing the first offer shows the discount rather than ending the flow.
            Machine
                .Configure(SubtitlesPackSellingState.Offer)
                .Permit(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked, SubtitlesPackSellingState.OpenPayPalUrl)
                .Permit(SubtitlesPackStateMachineTrigger.OfferFastSpringButtonClicked, SubtitlesPackSellingState.OpenFastSpringUrl)
                .Permit(SubtitlesPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, SubtitlesPackSellingState.EnterKey)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // Buttons here lead to FromDiscount states, so the next close reaches Completed.
            // Example: Offer, CloseClicked, DiscountOffer, CloseClicked, Completed, Initial.
            Machine
                .Configure(SubtitlesPackSellingState.DiscountOffer)
                .Permit(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked, SubtitlesPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.OfferFastSpringButtonClicked, SubtitlesPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, SubtitlesPackSellingState.EnterKeyFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);

            // Entry raises UrlPayPalOpening with the offer, and the caller must fire UrlOpened to
            // reach key entry.
            Machine
                .Configure(SubtitlesPackSellingState.OpenPayPalUrl)
                .Permit(SubtitlesPackStateMachineTrigger.UrlOpened, SubtitlesPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            Machine
                .Configure(SubtitlesPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.UrlOpened, SubtitlesPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            Machine
                .Configure(SubtitlesPackSellingState.OpenFastSpringUrl)
                .Permit(SubtitlesPackStateMachineTrigger.UrlOpened, SubtitlesPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // UrlOpened leads to EnterKeyFromDiscount, which keeps the discount from being shown
            // twice.
            Machine
                .Configure(SubtitlesPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.UrlOpened, SubtitlesPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Lists only close, typing and EnterKeyGetKey, so firing EnterKeyGetFreeKey here makes
            // Fire throw.
            Machine
                .Configure(SubtitlesPackSellingState.EnterKey)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.DiscountOffer)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyTyping, SubtitlesPackSellingState.EnterKeyTyping)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyGetKey, SubtitlesPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // Close completes the flow, and EnterKeyGetKey returns to DiscountOffer.
            Machine
                .Configure(SubtitlesPackSellingState.EnterKeyFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Completed)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyTyping, SubtitlesPackSellingState.EnterKeyTypingFromDiscount)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyGetKey, SubtitlesPackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // PermitReentry re-runs the OnEntryFrom action on each EnterKeyTyping, raising the
            // event with each new key. Firing with "A" and then "AB" raises it twice.
            Machine
                .Configure(SubtitlesPackSellingState.EnterKeyTyping)
                .PermitReentry(SubtitlesPackStateMachineTrigger.EnterKeyTyping)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.DiscountOffer)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyAccept, SubtitlesPackSellingState.EnterKeyAccept)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyGetKey, SubtitlesPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Same as EnterKeyTyping, except that close completes the flow and EnterKeyGetKey
            // returns to DiscountOffer.
            Machine
                .Configure(SubtitlesPackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(SubtitlesPackStateMachineTrigger.EnterKeyTyping)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Completed)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyAccept, SubtitlesPackSellingState.EnterKeyAccept)
                .Permit(SubtitlesPackStateMachineTrigger.EnterKeyGetKey, SubtitlesPackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Both typing states lead here, and the EnterKeyAccept trigger must carry the key that
            // the entry action reads.
            Machine
                .Configure(SubtitlesPackSellingState.EnterKeyAccept)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Completed)
                .Permit(SubtitlesPackStateMachineTrigger.SuccessDialogShow, SubtitlesPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Close goes back to Initial without passing through Completed.
            Machine
                .Configure(SubtitlesPackSellingState.EnterKeyInstalled)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(SubtitlesPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            Machine
                .Configure(SubtitlesPackSellingState.SuccessDialog)
                .Permit(SubtitlesPackStateMachineTrigger.CloseClicked, SubtitlesPackSellingState.Completed)
                .Permit(SubtitlesPackStateMachineTrigger.SuccessDialogOkClicked, SubtitlesPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // Entry raises Completed and then fires CompletedEventFired, returning the machine to
            // Initial for the next sale.
            Machine
                .Configure(SubtitlesPackSellingState.Completed)
                .Permit(SubtitlesPackStateMachineTrigger.CompletedEventFired, SubtitlesPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// Bound with OnEntry, so it runs however Offer is entered.
        /// </summary>
        private void OnOfferShow()
        {
            Executor.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Bound with OnEntry, so it runs on every entry into DiscountOffer.
        /// </summary>
        private void OnDiscountOfferShow()
        {
            Executor.Execute(() => DiscountOfferShow?.Invoke(this, EventArgs.Empty));
        }
    }
}
