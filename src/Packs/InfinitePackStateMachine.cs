using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Stateless;

namespace Monetization.Packs
{
    /// <summary>
    /// Drives the infinite pack sale: the audio duration barrier, then offer and key entry
    /// without a discount offer, so closing the barrier, the offer or the key entry completes the
    /// flow. The wizard fires EnterKeyKeyChanged for each typed key; it raises EnterKeyTyping.
    /// </summary>
    public class InfinitePackStateMachine : IInfinitePackStateMachine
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

        /// <summary>
        /// Records every fired trigger so an invalid transition can be reported with the history
        /// that led to it.
        /// </summary>
        private readonly ConcurrentStack<InfinitePackStateMachineTrigger> _triggersStack = new ConcurrentStack<InfinitePackStateMachineTrigger>();

        private readonly IExecutor _wrapper;
        private readonly StateMachine<State, InfinitePackStateMachineTrigger> _stateMachine;

        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        public event EventHandler BarrierShow;
        public event EventHandler OfferShow;
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        public event EventHandler EnterKeyShow;
        public event EventHandler SuccessDialog;
        public event Action Completed;

        /// <summary>
        /// State is held in CurrentState through accessor lambdas, so the machine can start in any
        /// given state.
        /// </summary>
        public InfinitePackStateMachine(IExecutor wrapper, State initial = State.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            _stateMachine = new StateMachine<State, InfinitePackStateMachineTrigger>(
                () => CurrentState,
                s => CurrentState = s);

            // From Initial the flow starts at the offer, at the barrier or, when a key is already
            // installed, at the installed-key screen.
            _stateMachine
                .Configure(State.Initial)
                .Permit(InfinitePackStateMachineTrigger.OfferShow, State.Offer)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyInstalledShow, State.EnterKeyInstalled)
                .Permit(InfinitePackStateMachineTrigger.BarrierShow, State.Barrier);

            // Accepting the barrier shows the offer; closing it completes the flow.
            _stateMachine
                .Configure(State.Barrier)
                .Permit(InfinitePackStateMachineTrigger.OfferShow, State.Offer)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .OnEntry(OnBarrierShow);

            // There is no discount offer: closing the offer completes the flow.
            _stateMachine
                .Configure(State.Offer)
                .Permit(InfinitePackStateMachineTrigger.OfferPayPalButtonClicked, State.OpenPayPalUrl)
                .Permit(InfinitePackStateMachineTrigger.OfferFastSpringButtonClicked, State.OpenFastSpringUrl)
                .Permit(InfinitePackStateMachineTrigger.OfferAlreadyHaveKeyClicked, State.EnterKey)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .OnEntry(OnOfferShow);

            // Entry actions are bound to the parameterized trigger so the offer passed to Fire
            // reaches the handler; firing without parameters would fail on extraction.
            _stateMachine
                .Configure(State.OpenPayPalUrl)
                .Permit(InfinitePackStateMachineTrigger.UrlOpened, State.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            _stateMachine
                .Configure(State.OpenFastSpringUrl)
                .Permit(InfinitePackStateMachineTrigger.UrlOpened, State.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Get key returns to the offer; closing completes the flow.
            _stateMachine
                .Configure(State.EnterKey)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyKeyChanged, State.EnterKeyTyping)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyGetKey, State.Offer)
                .OnEntry(OnEnterKeyShow);

            // Reentry lets each keystroke fire EnterKeyKeyChanged again and raise the typing event
            // with the new key.
            _stateMachine
                .Configure(State.EnterKeyTyping)
                .PermitReentry(InfinitePackStateMachineTrigger.EnterKeyKeyChanged)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyAccept, State.EnterKeyAccept)
                .Permit(InfinitePackStateMachineTrigger.EnterKeyGetKey, State.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.EnterKeyKeyChanged), OnEnterKeyTyping);

            // Accepting requires the key as a parameter; the success dialog follows only when the
            // outer code fires SuccessDialogShow.
            _stateMachine
                .Configure(State.EnterKeyAccept)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .Permit(InfinitePackStateMachineTrigger.SuccessDialogShow, State.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Closing the installed-key screen returns to Initial without passing through
            // Completed, so Completed is not raised.
            _stateMachine
                .Configure(State.EnterKeyInstalled)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(InfinitePackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            _stateMachine
                .Configure(State.SuccessDialog)
                .Permit(InfinitePackStateMachineTrigger.CloseClicked, State.Completed)
                .Permit(InfinitePackStateMachineTrigger.SuccessDialogOkClicked, State.Completed)
                .OnEntry(OnSuccessDialog);

            // Completed resets itself to Initial through CompletedEventFired, which the entry
            // action fires.
            _stateMachine
                .Configure(State.Completed)
                .Permit(InfinitePackStateMachineTrigger.CompletedEventFired, State.Initial)
                .OnEntry(OnCompleted);
        }

        public State CurrentState { get; private set; }

        /// <summary>
        /// Every trigger is wrapped as parameterized; the handler reads parameters[0], so
        /// parameterized triggers need at least one argument.
        /// </summary>
        public void Fire(InfinitePackStateMachineTrigger trigger, params object[] parameters)
        {
            try
            {
                _triggersStack.Push(trigger);
                var parameterizedTrigger = WrapTriggerWithParameters(trigger);
                _stateMachine.Fire<object>(parameterizedTrigger, parameters);
            }
            catch (InvalidOperationException exception)
            {
                var builder = new StringBuilder();
                builder.AppendLine(exception.Message);
                builder.AppendLine("Triggers stack:");
                InfinitePackStateMachineTrigger triggerFromStack;
                // Popping empties the history, so a later error lists only triggers fired after
                // this one.
                while (_triggersStack.TryPop(out triggerFromStack))
                    builder.AppendLine(triggerFromStack.ToString());

                throw new InvalidOperationException(builder.ToString(), exception);
            }
        }

        /// <summary>
        /// Stateless hands the params array to the handler as one object, so the offer is its first
        /// element.
        /// </summary>
        private static Payments.IOffer ExtractOfferFrom(object param)
        {
            return (Payments.IOffer)(((object[])param)[0]);
        }

        private static string ExtractKeyFrom(object param)
        {
            return (string)(((object[])param)[0]);
        }

        private StateMachine<State, InfinitePackStateMachineTrigger>.TriggerWithParameters<object>
            WrapTriggerWithParameters(InfinitePackStateMachineTrigger trigger)
        {
            return new StateMachine<State, InfinitePackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
        }

        /// <summary>
        /// The reset trigger is fired inside the executor so it runs after the Completed transition
        /// has finished, not nested inside it.
        /// </summary>
        private void OnCompleted()
        {
            // The Completed handler runs before the reset, so it still sees CurrentState as
            // Completed.
            _wrapper.Execute(() =>
            {
                Completed?.Invoke();
                Fire(InfinitePackStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() =>
            {
                SuccessDialog?.Invoke(this, EventArgs.Empty);
                Fire(InfinitePackStateMachineTrigger.SuccessDialogOkClicked);
            });
        }

        private void OnUrlFastspringOpening(object param)
        {
            _wrapper.Execute(() =>
            {
                UrlFastspringOpening?.Invoke(this, new OfferAcceptedEventArgs(ExtractOfferFrom(param)));
            });
        }

        private void OnUrlPayPalOpening(object param)
        {
            _wrapper.Execute(() =>
            {
                UrlPayPalOpening?.Invoke(this, new OfferAcceptedEventArgs(ExtractOfferFrom(param)));
            });
        }

        private void OnBarrierShow()
        {
            _wrapper.Execute(() => BarrierShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnOfferShow()
        {
            _wrapper.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnEnterKeyShow()
        {
            _wrapper.Execute(() => EnterKeyShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnEnterKeyTyping(object param)
        {
            _wrapper.Execute(() =>
            {
                EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(ExtractKeyFrom(param)));
            });
        }

        private void OnEnterKeyAccept(object param)
        {
            _wrapper.Execute(() =>
            {
                EnterKeyAccept?.Invoke(this, new KeyChangedEventArgs(ExtractKeyFrom(param)));
            });
        }

        private void OnEnterKeyInstalledShow(object param)
        {
            _wrapper.Execute(() =>
            {
                EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(ExtractKeyFrom(param)));
            });
        }
    }
}
