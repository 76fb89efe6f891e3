/*
 * Runs the mega pack sale as a state machine whose transitions are all set up in the constructor.
 * The wizard fires triggers, and each permitted transition moves between MegaPackSellingState
 * values and runs that state's entry action, which raises the matching event. A run starts at the
 * offer, or at the installed-key screen when a key is already in place. The payment buttons lead
 * through a URL-opening state into key entry, then on to accept, the success dialog and Completed.
 * CompletedEventFired returns the machine to Initial, so one instance can run the flow again.
 */
using System;
using Common.Tools;
using Monetization.Wizards;

namespace Monetization.Packs
{
    /// <summary>
    /// Drives the mega pack sale: offer and key entry, without a discount offer, so closing the
    /// offer or the key entry completes the flow.
    /// </summary>
    public class MegaPackStateMachine : PackStateMachineBase<MegaPackSellingState, MegaPackStateMachineTrigger>, IMegaPackStateMachine
    {
        /// <summary>
        /// Raised on every entry into Offer, including returns from key entry through
        /// EnterKeyGetKey.
        /// </summary>
        public event EventHandler OfferShow;

        /// <summary>
        /// The initial state defaults to Initial. The dialog-OK and completed triggers go to the
        /// base class along with the executor.
        /// </summary>
        public MegaPackStateMachine(IExecutor wrapper, MegaPackSellingState initial = MegaPackSellingState.Initial)
            : base(wrapper, initial, MegaPackStateMachineTrigger.SuccessDialogOkClicked, MegaPackStateMachineTrigger.CompletedEventFired)
        {
            // A run starts here in one of two ways: the normal offer, or the installed-key screen
            // when a key is already installed.
            Machine
                .Configure(MegaPackSellingState.Initial)
                .Permit(MegaPackStateMachineTrigger.OfferShow, MegaPackSellingState.Offer)
                .Permit(MegaPackStateMachineTrigger.EnterKeyInstalledShow, MegaPackSellingState.EnterKeyInstalled);

            // There is no discount offer: closing the offer completes the flow.
            Machine
                .Configure(MegaPackSellingState.Offer)
                .Permit(MegaPackStateMachineTrigger.OfferPayPalButtonClicked, MegaPackSellingState.OpenPayPalUrl)
                .Permit(MegaPackStateMachineTrigger.OfferFastSpringButtonClicked, MegaPackSellingState.OpenFastSpringUrl)
                .Permit(MegaPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, MegaPackSellingState.EnterKey)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Completed)
                .OnEntry(OnOfferShow);

            // The entry action is bound to the PayPal trigger, so the parameters fired with that
            // trigger reach OnUrlPayPalOpening. UrlOpened then moves on to key entry.
            Machine
                .Configure(MegaPackSellingState.OpenPayPalUrl)
                .Permit(MegaPackStateMachineTrigger.UrlOpened, MegaPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // This mirrors the PayPal path for FastSpring, with its own trigger and entry action.
            Machine
                .Configure(MegaPackSellingState.OpenFastSpringUrl)
                .Permit(MegaPackStateMachineTrigger.UrlOpened, MegaPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Get key returns to the offer; closing completes the flow.
            Machine
                .Configure(MegaPackSellingState.EnterKey)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Completed)
                .Permit(MegaPackStateMachineTrigger.EnterKeyTyping, MegaPackSellingState.EnterKeyTyping)
                .Permit(MegaPackStateMachineTrigger.EnterKeyGetKey, MegaPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // PermitReentry makes each EnterKeyTyping fired here rerun the entry action. Typing
            // "AB" and then "ABC" therefore raises the typing event twice, once with each key.
            Machine
                .Configure(MegaPackSellingState.EnterKeyTyping)
                .PermitReentry(MegaPackStateMachineTrigger.EnterKeyTyping)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Completed)
                .Permit(MegaPackStateMachineTrigger.EnterKeyAccept, MegaPackSellingState.EnterKeyAccept)
                .Permit(MegaPackStateMachineTrigger.EnterKeyGetKey, MegaPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Once a key is accepted there is no way back to key entry; the only exits are closing
            // or showing the success dialog.
            Machine
                .Configure(MegaPackSellingState.EnterKeyAccept)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Completed)
                .Permit(MegaPackStateMachineTrigger.SuccessDialogShow, MegaPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Closing this screen goes straight back to Initial, not through Completed, so
            // OnCompleted does not run on this path.
            Machine
                .Configure(MegaPackSellingState.EnterKeyInstalled)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            Machine
                .Configure(MegaPackSellingState.SuccessDialog)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Completed)
                .Permit(MegaPackStateMachineTrigger.SuccessDialogOkClicked, MegaPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // CompletedEventFired is the only way out of Completed, and it resets the machine so
            // it can start a new run.
            Machine
                .Configure(MegaPackSellingState.Completed)
                .Permit(MegaPackStateMachineTrigger.CompletedEventFired, MegaPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        private void OnOfferShow()
        {
            // The null-conditional call skips raising the event when there are no subscribers.
            Executor.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }
    }
}
