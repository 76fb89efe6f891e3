using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Wizards;
using Stateless;

namespace Monetization.Packs
{
    /// <summary>
    /// Drives the super sale pack sale: offer and key entry, without a discount offer, so closing
    /// the offer or the key entry completes the flow. This flow has no referral step, so the key
    /// entry states ignore EnterKeyGetFreeKey.
    /// </summary>
    public class SuperSalePackStateMachine : ISuperSalePackStateMachine
    {
        /// <summary>
        /// Records every fired trigger so an invalid transition can be reported with the history
        /// that led to it.
        /// </summary>
        private readonly ConcurrentStack<SuperSalePackStateMachineTrigger> _triggersStack = new ConcurrentStack<SuperSalePackStateMachineTrigger>();

        private readonly IExecutor _wrapper;
        private readonly StateMachine<SuperSalePackSellingState, SuperSalePackStateMachineTrigger> _stateMachine;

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
        public SuperSalePackStateMachine(IExecutor wrapper, SuperSalePackSellingState initial = SuperSalePackSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            _stateMachine = new StateMachine<SuperSalePackSellingState, SuperSalePackStateMachineTrigger>(
                () => CurrentState,
                s => CurrentState = s);

            // From Initial the flow starts either at the offer or, when a key is already
            // installed, at the installed-key screen.
            _stateMachine
                .Configure(SuperSalePackSellingState.Initial)
                .Permit(SuperSalePackStateMachineTrigger.OfferShow, SuperSalePackSellingState.Offer)
                .Permit(SuperSalePackStateMachineTrigger.EnterKeyInstalledShow, SuperSalePackSellingState.EnterKeyInstalled);

            // There is no discount offer: closing the offer completes the flow.
            _stateMachine
                .Configure(SuperSalePackSellingState.Offer)
                .Permit(SuperSalePackStateMachineTrigger.OfferPayPalButtonClicked, SuperSalePackSellingState.OpenPayPalUrl)
                .Permit(SuperSalePackStateMachineTrigger.OfferFastSpringButtonClicked, SuperSalePackSellingState.OpenFastSpringUrl)
                .Permit(SuperSalePackStateMachineTrigger.OfferAlreadyHaveKeyClicked, SuperSalePackSellingState.EnterKey)
                .Permit(SuperSalePackStateMachineTrigger.CloseClicked, SuperSalePackSellingState.Completed)
                .OnEntry(OnOfferShow);

            // Entry actions are bound to the parameterized trigger so the offer passed to Fire
            // reaches the handler; firing without parameters would fail on extraction.
            _stateMachine
                .Configure(SuperSalePackSellingState.OpenPayPalUrl)
                .Permit(SuperSalePackStateMachineTrigger.UrlOpened, SuperSalePackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSalePackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            _stateMachine
                .Configure(SuperSalePackSellingState.OpenFastSpringUrl)
                .Permit(SuperSalePackStateMachineTrigger.UrlOpened, SuperSalePackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSalePackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Get key returns to the offer; closing completes the flow.
            _stateMachine
                .Configure(SuperSalePackSellingState.EnterKey)
                .Permit(SuperSalePackStateMachineTrigger.CloseClicked, SuperSalePackSellingState.Completed)
                .Permit(SuperSalePackStateMachineTrigger.EnterKeyTyping, SuperSalePackSellingState.EnterKeyTyping)
                .Ignore(SuperSalePackStateMachineTrigger.EnterKeyGetFreeKey)
                .Permit(SuperSalePackStateMachineTrigger.EnterKeyGetKey, SuperSalePackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // Reentry lets each keystroke fire EnterKeyTyping again and raise the typing event
            // with the new key.
            _stateMachine
                .Configure(SuperSalePackSellingState.EnterKeyTyping)
                .PermitReentry(SuperSalePackStateMachineTrigger.EnterKeyTyping)
                .Permit(SuperSalePackStateMachineTrigger.CloseClicked, SuperSalePackSellingState.Completed)
                .Permit(SuperSalePackStateMachineTrigger.EnterKeyAccept, SuperSalePackSellingState.EnterKeyAccept)
                .Ignore(SuperSalePackStateMachineTrigger.EnterKeyGetFreeKey)
                .Permit(SuperSalePackStateMachineTrigger.EnterKeyGetKey, SuperSalePackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSalePackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Accepting requires the key as a parameter; the success dialog follows only when the
            // outer code fires SuccessDialogShow.
            _stateMachine
                .Configure(SuperSalePackSellingState.EnterKeyAccept)
                .Permit(SuperSalePackStateMachineTrigger.CloseClicked, SuperSalePackSellingState.Completed)
                .Permit(SuperSalePackStateMachineTrigger.SuccessDialogShow, SuperSalePackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSalePackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Closing the installed-key screen returns to Initial without passing through
            // Completed, so Completed is not raised.
            _stateMachine
                .Configure(SuperSalePackSellingState.EnterKeyInstalled)
                .Permit(SuperSalePackStateMachineTrigger.CloseClicked, SuperSalePackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(SuperSalePackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            _stateMachine
                .Configure(SuperSalePackSellingState.SuccessDialog)
                .Permit(SuperSalePackStateMachineTrigger.CloseClicked, SuperSalePackSellingState.Completed)
                .Permit(SuperSalePackStateMachineTrigger.SuccessDialogOkClicked, SuperSalePackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // Completed resets itself to Initial through CompletedEventFired, which the entry
            // action fires.
            _stateMachine
                .Configure(SuperSalePackSellingState.Completed)
                .Permit(SuperSalePackStateMachineTrigger.CompletedEventFired, SuperSalePackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        public SuperSalePackSellingState CurrentState { get; private set; }

        /// <summary>
        /// Every trigger is wrapped as parameterized; the handler reads parameters[0], so
        /// parameterized triggers need at least one argument.
        /// </summary>
        public void Fire(SuperSalePackStateMachineTrigger trigger, params object[] parameters)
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
                SuperSalePackStateMachineTrigger triggerFromStack;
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

        private StateMachine<SuperSalePackSellingState, SuperSalePackStateMachineTrigger>.TriggerWithParameters<object>
            WrapTriggerWithParameters(SuperSalePackStateMachineTrigger trigger)
        {
            return new StateMachine<SuperSalePackSellingState, SuperSalePackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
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
                Fire(SuperSalePackStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() =>
            {
                SuccessDialog?.Invoke(this, EventArgs.Empty);
                Fire(SuperSalePackStateMachineTrigger.SuccessDialogOkClicked);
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
