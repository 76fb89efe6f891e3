using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Wizards;
using Stateless;

namespace Monetization.Packs
{
    /// <summary>
    /// Drives the mega pack sale: offer and key entry, without a discount offer, so closing the
    /// offer or the key entry completes the flow.
    /// </summary>
    public class MegaPackStateMachine : IMegaPackStateMachine
    {
        /// <summary>
        /// Records every fired trigger so an invalid transition can be reported with the history
        /// that led to it.
        /// </summary>
        private readonly ConcurrentStack<MegaPackStateMachineTrigger> _triggersStack = new ConcurrentStack<MegaPackStateMachineTrigger>();

        private readonly IExecutor _wrapper;
        private readonly StateMachine<MegaPackSellingState, MegaPackStateMachineTrigger> _stateMachine;

        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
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
        public MegaPackStateMachine(IExecutor wrapper, MegaPackSellingState initial = MegaPackSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            _stateMachine = new StateMachine<MegaPackSellingState, MegaPackStateMachineTrigger>(
                () => CurrentState,
                s => CurrentState = s);

            // From Initial the flow starts either at the offer or, when a key is already
            // installed, at the installed-key screen.
            _stateMachine
                .Configure(MegaPackSellingState.Initial)
                .Permit(MegaPackStateMachineTrigger.OfferShow, MegaPackSellingState.Offer)
                .Permit(MegaPackStateMachineTrigger.EnterKeyInstalledShow, MegaPackSellingState.EnterKeyInstalled);

            // There is no discount offer: closing the offer completes the flow.
            _stateMachine
                .Configure(MegaPackSellingState.Offer)
                .Permit(MegaPackStateMachineTrigger.OfferPayPalButtonClicked, MegaPackSellingState.OpenPayPalUrl)
                .Permit(MegaPackStateMachineTrigger.OfferFastSpringButtonClicked, MegaPackSellingState.OpenFastSpringUrl)
                .Permit(MegaPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, MegaPackSellingState.EnterKey)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Completed)
                .OnEntry(OnOfferShow);

            // Entry actions are bound to the parameterized trigger so the offer passed to Fire
            // reaches the handler; firing without parameters would fail on extraction.
            _stateMachine
                .Configure(MegaPackSellingState.OpenPayPalUrl)
                .Permit(MegaPackStateMachineTrigger.UrlOpened, MegaPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            _stateMachine
                .Configure(MegaPackSellingState.OpenFastSpringUrl)
                .Permit(MegaPackStateMachineTrigger.UrlOpened, MegaPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Get key returns to the offer; closing completes the flow.
            _stateMachine
                .Configure(MegaPackSellingState.EnterKey)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Completed)
                .Permit(MegaPackStateMachineTrigger.EnterKeyTyping, MegaPackSellingState.EnterKeyTyping)
                .Permit(MegaPackStateMachineTrigger.EnterKeyGetKey, MegaPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // Reentry lets each keystroke fire EnterKeyTyping again and raise the typing event
            // with the new key.
            _stateMachine
                .Configure(MegaPackSellingState.EnterKeyTyping)
                .PermitReentry(MegaPackStateMachineTrigger.EnterKeyTyping)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Completed)
                .Permit(MegaPackStateMachineTrigger.EnterKeyAccept, MegaPackSellingState.EnterKeyAccept)
                .Permit(MegaPackStateMachineTrigger.EnterKeyGetKey, MegaPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Accepting requires the key as a parameter; the success dialog follows only when the
            // outer code fires SuccessDialogShow.
            _stateMachine
                .Configure(MegaPackSellingState.EnterKeyAccept)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Completed)
                .Permit(MegaPackStateMachineTrigger.SuccessDialogShow, MegaPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Closing the installed-key screen returns to Initial without passing through
            // Completed, so Completed is not raised.
            _stateMachine
                .Configure(MegaPackSellingState.EnterKeyInstalled)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            _stateMachine
                .Configure(MegaPackSellingState.SuccessDialog)
                .Permit(MegaPackStateMachineTrigger.CloseClicked, MegaPackSellingState.Completed)
                .Permit(MegaPackStateMachineTrigger.SuccessDialogOkClicked, MegaPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // Completed resets itself to Initial through CompletedEventFired, which the entry
            // action fires.
            _stateMachine
                .Configure(MegaPackSellingState.Completed)
                .Permit(MegaPackStateMachineTrigger.CompletedEventFired, MegaPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        public MegaPackSellingState CurrentState { get; private set; }

        /// <summary>
        /// Every trigger is wrapped as parameterized; the handler reads parameters[0], so
        /// parameterized triggers need at least one argument.
        /// </summary>
        public void Fire(MegaPackStateMachineTrigger trigger, params object[] parameters)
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
                MegaPackStateMachineTrigger triggerFromStack;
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

        private StateMachine<MegaPackSellingState, MegaPackStateMachineTrigger>.TriggerWithParameters<object>
            WrapTriggerWithParameters(MegaPackStateMachineTrigger trigger)
        {
            return new StateMachine<MegaPackSellingState, MegaPackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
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
                Fire(MegaPackStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() =>
            {
                SuccessDialog?.Invoke(this, EventArgs.Empty);
                Fire(MegaPackStateMachineTrigger.SuccessDialogOkClicked);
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
