using System;
using Common.Tools;

namespace Monetization.Packs
{
    /// <summary>
    /// Drives the infinite pack sale: the audio duration barrier, then offer and key entry
    /// without a discount offer, so closing the barrier, the offer or the key entry completes the
    /// flow. The wizard fires EnterKeyKeyChanged for each typed key; it raises EnterKeyTyping.
    /// </summary>
    public class InfinitePackStateMachine : PackStateMachineBase<InfinitePackStateMachine.State, InfinitePackStateMachineTrigger>, IInfinitePackStateMachine
    {
        /// <summary>
        /// Steps of the infinite pack sale: the offer and key entry, with the audio duration barrier
        /// that may come first.
        /// </summary>
        public enum State
        {
            Initial,
            Barrier,
            Offer,
            OpenPayPalUrl,
            OpenFastSpringUrl,
            EnterKey,
            EnterKeyTyping,
            EnterKeyAccept,
            EnterKeyInstalled,
            SuccessDialog,
            Completed
        }

        public event EventHandler BarrierShow;
        public event EventHandler OfferShow;

        public InfinitePackStateMachine(IExecutor wrapper, State initial = State.Initial)
            : base(wrapper, initial, InfinitePackStateMachineTrigger.SuccessDialogOkClicked, InfinitePackStateMachineTrigger.CompletedEventFired)
        {
            // From Initial the flow starts at the offer, at the barrier or, when a key is already
            // installed, at the installed-key screen.
            Machine
                .Configure(State.Initial)
                .Permit(InfinitePackStateMachineTrigger.OfferShow, State.Offer)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyInstalledShow, State.EnterKeyInstalled)
                .Permit(InfinitePackStateMachineTrigger.BarrierShow, State.Barrier);

            // Accepting the barrier shows the offer; closing it completes the flow.
            Machine
                .Configure(State.Barrier)
                .Permit(InfinitePackStateMachineTrigger.OfferShow, State.Offer)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .OnEntry(OnBarrierShow);

            // There is no discount offer: closing the offer completes the flow.
            Machine
                .Configure(State.Offer)
                .Permit(InfinitePackStateMachineTrigger.OfferPayPalButtonClicked, State.OpenPayPalUrl)
                .Permit(InfinitePackStateMachineTrigger.OfferFastSpringButtonClicked, State.OpenFastSpringUrl)
                .Permit(InfinitePackStateMachineTrigger.OfferAlreadyHaveKeyClicked, State.EnterKey)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .OnEntry(OnOfferShow);

            // Entry actions are bound to the parameterized trigger so the offer passed to Fire
            // reaches the handler; firing without parameters would fail on extraction.
            Machine
                .Configure(State.OpenPayPalUrl)
                .Permit(InfinitePackStateMachineTrigger.UrlOpened, State.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            Machine
                .Configure(State.OpenFastSpringUrl)
                .Permit(InfinitePackStateMachineTrigger.UrlOpened, State.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Get key returns to the offer; closing completes the flow.
            Machine
                .Configure(State.EnterKey)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyKeyChanged, State.EnterKeyTyping)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyGetKey, State.Offer)
                .OnEntry(OnEnterKeyShow);

            // Reentry lets each keystroke fire EnterKeyKeyChanged again and raise the typing event
            // with the new key.
            Machine
                .Configure(State.EnterKeyTyping)
                .PermitReentry(InfinitePackStateMachineTrigger.EnterKeyKeyChanged)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyAccept, State.EnterKeyAccept)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyGetKey, State.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.EnterKeyKeyChanged), OnEnterKeyTyping);

            // Accepting requires the key as a parameter; the success dialog follows only when the
            // outer code fires SuccessDialogShow.
            Machine
                .Configure(State.EnterKeyAccept)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .Permit(InfinitePackStateMachineTrigger.SuccessDialogShow, State.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Closing the installed-key screen returns to Initial without passing through
            // Completed, so Completed is not raised.
            Machine
                .Configure(State.EnterKeyInstalled)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            Machine
                .Configure(State.SuccessDialog)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .Permit(InfinitePackStateMachineTrigger.SuccessDialogOkClicked, State.Completed)
                .OnEntry(OnSuccessDialog);

            // Completed resets itself to Initial through CompletedEventFired, which the entry
            // action fires.
            Machine
                .Configure(State.Completed)
                .Permit(InfinitePackStateMachineTrigger.CompletedEventFired, State.Initial)
                .OnEntry(OnCompleted);
        }

        private void OnBarrierShow()
        {
            Executor.Execute(() => BarrierShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnOfferShow()
        {
            Executor.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }
    }
}
