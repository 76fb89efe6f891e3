/*
 * Holds the Stateless machine and the entry actions shared by the pack sale machines, so a derived
 * machine only configures states and adds its own offer events. Every trigger goes through Fire,
 * which passes the whole parameter array as a single argument; entry handlers therefore read the
 * key or offer from element zero. Each fired trigger is pushed onto a history stack, which is
 * reported and emptied when Stateless rejects a trigger. The success dialog and completion
 * handlers raise their event and then fire the next trigger themselves.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Stateless;

namespace Monetization.Packs
{
    /// <summary>
    /// Plumbing shared by the pack sale state machines: the Stateless machine over CurrentState,
    /// Fire with the trigger history, the parameterized trigger wrapper, and the events every sale
    /// raises through the executor (payment pages, key entry, success dialog, Completed). A
    /// derived machine configures its states in its constructor and adds its own events.
    /// </summary>
    public abstract class PackStateMachineBase<TState, TTrigger>
        where TState : struct
        where TTrigger : struct
    {
        /// <summary>
        /// The stack is emptied only when a rejection is reported, so the report lists every
        /// trigger since the previous failure.
        /// </summary>
        private readonly ConcurrentStack<TTrigger> _triggersStack = new ConcurrentStack<TTrigger>();

        /// <summary>
        /// Supplied by the derived machine, because the generic base cannot name members of
        /// TTrigger.
        /// </summary>
        private readonly TTrigger _successDialogOkClicked;
        private readonly TTrigger _completedEventFired;

        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        public event EventHandler EnterKeyShow;
        public event EventHandler SuccessDialog;
        public event Action Completed;

        /// <summary>
        /// State is held in CurrentState through accessor lambdas, so the machine can start in any
        /// given state. The success dialog's entry fires successDialogOkClicked, and Completed's
        /// entry fires completedEventFired.
        /// </summary>
        protected PackStateMachineBase(IExecutor wrapper, TState initial, TTrigger successDialogOkClicked, TTrigger completedEventFired)
        {
            Executor = wrapper;
            _successDialogOkClicked = successDialogOkClicked;
            _completedEventFired = completedEventFired;
            CurrentState = initial;
            // The accessor pair makes CurrentState the only store of the state, which is why
            // CurrentState is assigned before the machine is built.
            Machine = new StateMachine<TState, TTrigger>(
                () => CurrentState,
                s => CurrentState = s);
        }

        public TState CurrentState { get; private set; }

        protected IExecutor Executor { get; }

        protected StateMachine<TState, TTrigger> Machine { get; }

        public void Fire(TTrigger trigger, params object[] parameters)
        {
            try
            {
                // Pushed before firing, so the rejected trigger itself appears in the report.
                _triggersStack.Push(trigger);
                var parameterizedTrigger = WrapTriggerWithParameters(trigger);
                // The whole parameter array is passed as one object. For example,
                // Fire(EnterKeyTyping, "AB") hands new object[] { "AB" } to the entry action, and
                // ExtractKeyFrom then returns "AB".
                Machine.Fire<object>(parameterizedTrigger, parameters);
            }
            catch (InvalidOperationException exception)
            {
                var builder = new StringBuilder();
                builder.AppendLine(exception.Message);
                builder.AppendLine("Triggers stack:");
                TTrigger triggerFromStack;
                // TryPop yields the newest trigger first, so the failing trigger heads the list.
                // Draining the stack also empties it.
                while (_triggersStack.TryPop(out triggerFromStack))
                    builder.AppendLine(triggerFromStack.ToString());

                // The message adds the trigger list, and Stateless's exception is kept as the
                // inner exception.
                throw new InvalidOperationException(builder.ToString(), exception);
            }
        }

        protected static Payments.IOffer ExtractOfferFrom(object param)
        {
            // Firing with no parameters makes the index throw, and a first parameter that is not
            // an offer fails the cast.
            return (Payments.IOffer)((object[])param)[0];
        }

        protected static string ExtractKeyFrom(object param)
        {
            // A null first parameter passes the cast and yields null.
            return (string)((object[])param)[0];
        }

        /// <summary>
        /// A new wrapper is created on each call; Stateless matches OnEntryFrom by the underlying
        /// trigger value.
        /// </summary>
        protected StateMachine<TState, TTrigger>.TriggerWithParameters<object> WrapTriggerWithParameters(TTrigger trigger)
        {
            return new StateMachine<TState, TTrigger>.TriggerWithParameters<object>(trigger);
        }

        protected void OnCompleted()
        {
            Executor.Execute(() =>
            {
                Completed?.Invoke();
                // Fired after the subscribers return, so during Completed's handlers CurrentState
                // is still Completed.
                Fire(_completedEventFired);
            });
        }

        protected void OnSuccessDialog()
        {
            Executor.Execute(() =>
            {
                SuccessDialog?.Invoke(this, EventArgs.Empty);
                // Moves to Completed, whose entry then raises Completed and resets the machine to
                // Initial.
                Fire(_successDialogOkClicked);
            });
        }

        protected void OnUrlFastspringOpening(object param)
        {
            Executor.Execute(() =>
            {
                UrlFastspringOpening?.Invoke(this, new OfferAcceptedEventArgs(ExtractOfferFrom(param)));
            });
        }

        protected void OnUrlPayPalOpening(object param)
        {
            Executor.Execute(() =>
            {
                UrlPayPalOpening?.Invoke(this, new OfferAcceptedEventArgs(ExtractOfferFrom(param)));
            });
        }

        protected void OnEnterKeyShow()
        {
            // Takes no parameter, so the key states bind it with OnEntry and it runs however they
            // are entered.
            Executor.Execute(() => EnterKeyShow?.Invoke(this, EventArgs.Empty));
        }

        protected void OnEnterKeyTyping(object param)
        {
            Executor.Execute(() =>
            {
                EnterKeyTyping?.Invoke(this, new KeyChangedEventArgs(ExtractKeyFrom(param)));
            });
        }

        protected void OnEnterKeyAccept(object param)
        {
            Executor.Execute(() =>
            {
                EnterKeyAccept?.Invoke(this, new KeyChangedEventArgs(ExtractKeyFrom(param)));
            });
        }

        protected void OnEnterKeyInstalledShow(object param)
        {
            Executor.Execute(() =>
            {
                // Bound to the EnterKeyInstalled state through EnterKeyInstalledShow, so that
                // trigger must carry the key.
                EnterKeyInstalled?.Invoke(this, new KeyChangedEventArgs(ExtractKeyFrom(param)));
            });
        }
    }
}
