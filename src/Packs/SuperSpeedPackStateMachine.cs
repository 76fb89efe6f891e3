/*
 * Builds the super speed selling flow as a state table on the base class's Machine, in two
 * parallel branches. The first is Offer with EnterKey and EnterKeyTyping; the second is
 * DiscountOffer with the FromDiscount copies of those states. CloseClicked in Offer, EnterKey or
 * EnterKeyTyping leads to DiscountOffer. No transition leads from the second branch back to Offer.
 * Both typing states converge on EnterKeyAccept, then SuccessDialog, Completed and Initial.
 */
using System;
using Common.Tools;
using Monetization.Wizards;

namespace Monetization.Packs
{
    /// <summary>
    /// Drives the super speed pack sale: offer, discount offer and key entry. States carrying a
    /// FromDiscount suffix remember that the discount was already shown, so closing them ends
    /// the flow instead of showing the discount again.
    /// </summary>
    public class SuperSpeedPackStateMachine : PackStateMachineBase<SuperSpeedPackSellingState, SuperSpeedPackStateMachineTrigger>, ISuperSpeedPackStateMachine
    {
        /// <summary>
        /// Raised on each entry into Offer, including returns from EnterKey or EnterKeyTyping via
        /// EnterKeyGetKey.
        /// </summary>
        public event EventHandler OfferShow;
        /// <summary>
        /// Raised on each entry into DiscountOffer, which can happen more than once. For example,
        /// DiscountOffer, then OfferAlreadyHaveKeyClicked, then EnterKeyGetKey shows it again.
        /// </summary>
        public event EventHandler DiscountOfferShow;

        /// <summary>
        /// The two triggers passed to the base are the exits that the SuccessDialog and Completed
        /// blocks permit, so keep them in step.
        /// </summary>
        public SuperSpeedPackStateMachine(IExecutor wrapper, SuperSpeedPackSellingState initial = SuperSpeedPackSellingState.Initial)
            : base(wrapper, initial, SuperSpeedPackStateMachineTrigger.SuccessDialogOkClicked, SuperSpeedPackStateMachineTrigger.CompletedEventFired)
        {
            // Initial either opens the offer or, through EnterKeyInstalledShow, goes to the
            // installed-key state without any offer.
            Machine
                .Configure(SuperSpeedPackSellingState.Initial)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferShow, SuperSpeedPackSellingState.Offer)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyInstalledShow, SuperSpeedPackSellingState.EnterKeyInstalled);

            // CloseClicked here does not end the flow but moves on to the discount offer.
            Machine
                .Configure(SuperSpeedPackSellingState.Offer)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked, SuperSpeedPackSellingState.OpenPayPalUrl)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferFastSpringButtonClicked, SuperSpeedPackSellingState.OpenFastSpringUrl)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, SuperSpeedPackSellingState.EnterKey)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // Has the same buttons as Offer, but each leads into the FromDiscount branch; only
            // CloseClicked ends the flow from here.
            Machine
                .Configure(SuperSpeedPackSellingState.DiscountOffer)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked, SuperSpeedPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferFastSpringButtonClicked, SuperSpeedPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, SuperSpeedPackSellingState.EnterKeyFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);

            // Entered only from Offer by the PayPal button. UrlOpened continues to plain EnterKey,
            // so closing key entry later still shows the discount.
            Machine
                .Configure(SuperSpeedPackSellingState.OpenPayPalUrl)
                .Permit(SuperSpeedPackStateMachineTrigger.UrlOpened, SuperSpeedPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // Entered only from DiscountOffer. It hands on to EnterKeyFromDiscount, so a later
            // close completes the flow.
            Machine
                .Configure(SuperSpeedPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.UrlOpened, SuperSpeedPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // FastSpring counterpart of OpenPayPalUrl, continuing to EnterKey.
            Machine
                .Configure(SuperSpeedPackSellingState.OpenFastSpringUrl)
                .Permit(SuperSpeedPackStateMachineTrigger.UrlOpened, SuperSpeedPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // FastSpring counterpart of OpenPayPalUrlFromDiscount, continuing to
            // EnterKeyFromDiscount.
            Machine
                .Configure(SuperSpeedPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.UrlOpened, SuperSpeedPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // EnterKeyGetKey returns to Offer and CloseClicked goes to DiscountOffer; the target's
            // entry action raises its event again.
            Machine
                .Configure(SuperSpeedPackSellingState.EnterKey)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.DiscountOffer)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyTyping, SuperSpeedPackSellingState.EnterKeyTyping)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyGetKey, SuperSpeedPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // Here EnterKeyGetKey goes back to DiscountOffer rather than Offer, which keeps the
            // user in the discount branch.
            Machine
                .Configure(SuperSpeedPackSellingState.EnterKeyFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Completed)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyTyping, SuperSpeedPackSellingState.EnterKeyTypingFromDiscount)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyGetKey, SuperSpeedPackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // PermitReentry runs OnEnterKeyTyping on every EnterKeyTyping trigger, not just the
            // first. EnterKey followed by three such triggers gives three calls.
            Machine
                .Configure(SuperSpeedPackSellingState.EnterKeyTyping)
                .PermitReentry(SuperSpeedPackStateMachineTrigger.EnterKeyTyping)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.DiscountOffer)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyAccept, SuperSpeedPackSellingState.EnterKeyAccept)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyGetKey, SuperSpeedPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Same as EnterKeyTyping, except that CloseClicked ends at Completed and
            // EnterKeyGetKey returns to DiscountOffer.
            Machine
                .Configure(SuperSpeedPackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(SuperSpeedPackStateMachineTrigger.EnterKeyTyping)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Completed)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyAccept, SuperSpeedPackSellingState.EnterKeyAccept)
                .Permit(SuperSpeedPackStateMachineTrigger.EnterKeyGetKey, SuperSpeedPackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Both typing states feed this single state, so the branch is not kept past this
            // point; closing from here always completes.
            Machine
                .Configure(SuperSpeedPackSellingState.EnterKeyAccept)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Completed)
                .Permit(SuperSpeedPackStateMachineTrigger.SuccessDialogShow, SuperSpeedPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // CloseClicked goes directly to Initial, so OnCompleted does not run on this path.
            Machine
                .Configure(SuperSpeedPackSellingState.EnterKeyInstalled)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSpeedPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            Machine
                .Configure(SuperSpeedPackSellingState.SuccessDialog)
                .Permit(SuperSpeedPackStateMachineTrigger.CloseClicked, SuperSpeedPackSellingState.Completed)
                .Permit(SuperSpeedPackStateMachineTrigger.SuccessDialogOkClicked, SuperSpeedPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // The only exit is CompletedEventFired back to Initial, which leaves the machine ready
            // for another OfferShow.
            Machine
                .Configure(SuperSpeedPackSellingState.Completed)
                .Permit(SuperSpeedPackStateMachineTrigger.CompletedEventFired, SuperSpeedPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// Offer's entry action; it invokes the event through the executor and does nothing when no
        /// handler is subscribed.
        /// </summary>
        private void OnOfferShow()
        {
            Executor.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// DiscountOffer's entry action, raised the same way as OfferShow.
        /// </summary>
        private void OnDiscountOfferShow()
        {
            Executor.Execute(() => DiscountOfferShow?.Invoke(this, EventArgs.Empty));
        }
    }
}
