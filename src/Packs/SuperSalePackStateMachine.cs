/*
 * Builds the super sale selling flow as a state table on the base class's Machine. Each Configure
 * block names the triggers that may leave one state and the action run on entering it. Callers
 * advance the flow by firing triggers. A full sale runs Initial, Offer, a payment URL state,
 * EnterKey, EnterKeyTyping, EnterKeyAccept, SuccessDialog, Completed and back to Initial.
 * OnOfferShow is the only entry action defined here; the others are inherited.
 */
using System;
using Common.Tools;
using Monetization.Wizards;

namespace Monetization.Packs
{
    /// <summary>
    /// Drives the super sale pack sale: offer and key entry, without a discount offer, so closing
    /// the offer or the key entry completes the flow. This flow has no referral step, so the key
    /// entry states ignore EnterKeyGetFreeKey.
    /// </summary>
    public class SuperSalePackStateMachine : PackStateMachineBase<SuperSalePackSellingState, SuperSalePackStateMachineTrigger>, ISuperSalePackStateMachine
    {
        /// <summary>
        /// Raised on every entry into Offer, including returns from key entry through
        /// EnterKeyGetKey.
        /// </summary>
        public event EventHandler OfferShow;

        /// <summary>
        /// SuccessDialogOkClicked and CompletedEventFired go to the base, and the SuccessDialog and
        /// Completed blocks below permit exactly these triggers as their exits, so changing one
        /// side means changing the other.
        /// </summary>
        public SuperSalePackStateMachine(IExecutor wrapper, SuperSalePackSellingState initial = SuperSalePackSellingState.Initial)
            : base(wrapper, initial, SuperSalePackStateMachineTrigger.SuccessDialogOkClicked, SuperSalePackStateMachineTrigger.CompletedEventFired)
        {
            // From Initial the flow either opens the offer or, through EnterKeyInstalledShow,
            // skips the sale entirely.
            Machine
                .Configure(SuperSalePackSellingState.Initial)
                .Permit(SuperSalePackStateMachineTrigger.OfferShow, SuperSalePackSellingState.Offer)
                .Permit(SuperSalePackStateMachineTrigger.EnterKeyInstalledShow, SuperSalePackSellingState.EnterKeyInstalled);

            // There is no discount offer: closing the offer completes the flow.
            Machine
                .Configure(SuperSalePackSellingState.Offer)
                .Permit(SuperSalePackStateMachineTrigger.OfferPayPalButtonClicked, SuperSalePackSellingState.OpenPayPalUrl)
                .Permit(SuperSalePackStateMachineTrigger.OfferFastSpringButtonClicked, SuperSalePackSellingState.OpenFastSpringUrl)
                .Permit(SuperSalePackStateMachineTrigger.OfferAlreadyHaveKeyClicked, SuperSalePackSellingState.EnterKey)
                .Permit(SuperSalePackStateMachineTrigger.CloseClicked, SuperSalePackSellingState.Completed)
                .OnEntry(OnOfferShow);

            // The only transition in is OfferPayPalButtonClicked from Offer, so the OnEntryFrom
            // action gets that trigger's parameters. UrlOpened is the only way out, since
            // CloseClicked is not permitted here.
            Machine
                .Configure(SuperSalePackSellingState.OpenPayPalUrl)
                .Permit(SuperSalePackStateMachineTrigger.UrlOpened, SuperSalePackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSalePackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // Mirrors the PayPal state for the FastSpring button and also continues to EnterKey on
            // UrlOpened.
            Machine
                .Configure(SuperSalePackSellingState.OpenFastSpringUrl)
                .Permit(SuperSalePackStateMachineTrigger.UrlOpened, SuperSalePackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSalePackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Get key returns to the offer; closing completes the flow.
            Machine
                .Configure(SuperSalePackSellingState.EnterKey)
                .Permit(SuperSalePackStateMachineTrigger.CloseClicked, SuperSalePackSellingState.Completed)
                .Permit(SuperSalePackStateMachineTrigger.EnterKeyTyping, SuperSalePackSellingState.EnterKeyTyping)
                .Ignore(SuperSalePackStateMachineTrigger.EnterKeyGetFreeKey)
                .Permit(SuperSalePackStateMachineTrigger.EnterKeyGetKey, SuperSalePackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // PermitReentry makes every further EnterKeyTyping exit and re-enter this state, so
            // OnEnterKeyTyping runs once per fired trigger. For example, firing EnterKeyTyping
            // three times from EnterKey gives one entry plus two re-entries, which is three calls.
            Machine
                .Configure(SuperSalePackSellingState.EnterKeyTyping)
                .PermitReentry(SuperSalePackStateMachineTrigger.EnterKeyTyping)
                .Permit(SuperSalePackStateMachineTrigger.CloseClicked, SuperSalePackSellingState.Completed)
                .Permit(SuperSalePackStateMachineTrigger.EnterKeyAccept, SuperSalePackSellingState.EnterKeyAccept)
                .Ignore(SuperSalePackStateMachineTrigger.EnterKeyGetFreeKey)
                .Permit(SuperSalePackStateMachineTrigger.EnterKeyGetKey, SuperSalePackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSalePackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Entered only through EnterKeyAccept from EnterKeyTyping; from here SuccessDialogShow
            // opens the dialog, while CloseClicked ends at Completed.
            Machine
                .Configure(SuperSalePackSellingState.EnterKeyAccept)
                .Permit(SuperSalePackStateMachineTrigger.CloseClicked, SuperSalePackSellingState.Completed)
                .Permit(SuperSalePackStateMachineTrigger.SuccessDialogShow, SuperSalePackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSalePackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Closing here returns straight to Initial, so Completed and its OnCompleted action
            // are skipped on this path.
            Machine
                .Configure(SuperSalePackSellingState.EnterKeyInstalled)
                .Permit(SuperSalePackStateMachineTrigger.CloseClicked, SuperSalePackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSalePackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            Machine
                .Configure(SuperSalePackSellingState.SuccessDialog)
                .Permit(SuperSalePackStateMachineTrigger.CloseClicked, SuperSalePackSellingState.Completed)
                .Permit(SuperSalePackStateMachineTrigger.SuccessDialogOkClicked, SuperSalePackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // CompletedEventFired is Completed's only exit and resets to Initial, so the same
            // machine can run the offer again. OnCompleted runs on every entry, whether from a
            // close or from the success dialog.
            Machine
                .Configure(SuperSalePackSellingState.Completed)
                .Permit(SuperSalePackStateMachineTrigger.CompletedEventFired, SuperSalePackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// Offer's entry action; when no handler is subscribed, the null-conditional invoke does
        /// nothing.
        /// </summary>
        private void OnOfferShow()
        {
            Executor.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }
    }
}
