using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Stateless;

namespace Monetization.Packs
{
    /// <summary>
    /// Drives the offer, discount offer and key entry flow; states carrying a FromDiscount suffix
    /// remember that the discount was already shown, so closing them ends the flow instead of
    /// showing the discount again.
    /// </summary>
    public class MegaPackEverywhereStateMachine : IMegaPackEverywhereStateMachine
    {
        /// <summary>
        /// Records every fired trigger so an invalid transition can be reported with the history
        /// that led to it.
        /// </summary>
        private readonly ConcurrentStack<MegaPackEverywhereStateMachineTrigger> _triggersStack = new ConcurrentStack<MegaPackEverywhereStateMachineTrigger>();

        private readonly IExecutor _wrapper;
        private readonly StateMachine<MegaPackEverywhereSellingState, MegaPackEverywhereStateMachineTrigger> _stateMachine;

        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        public event EventHandler OfferShow;
        public event EventHandler DiscountOfferShow;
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
        public MegaPackEverywhereStateMachine(IExecutor wrapper, MegaPackEverywhereSellingState initial = MegaPackEverywhereSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            _stateMachine = new StateMachine<MegaPackEverywhereSellingState, MegaPackEverywhereStateMachineTrigger>(
                () => CurrentState,
                s => CurrentState = s);

            // From Initial the flow starts either at the offer or, when a key is already
            // installed, at the installed-key screen.
            _stateMachine
                .Configure(MegaPackEverywhereSellingState.Initial)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferShow, MegaPackEverywhereSellingState.Offer)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyInstalledShow, MegaPackEverywhereSellingState.EnterKeyInstalled);

            // Closing the first offer leads to the discount offer instead of ending the flow.
            _stateMachine
                .Configure(MegaPackEverywhereSellingState.Offer)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferPayPalButtonClicked, MegaPackEverywhereSellingState.OpenPayPalUrl)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferFastSpringButtonClicked, MegaPackEverywhereSellingState.OpenFastSpringUrl)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferAlreadyHaveKeyClicked, MegaPackEverywhereSellingState.EnterKey)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // The discount is the last chance: closing it completes the flow, and its branches go
            // to FromDiscount states.
            _stateMachine
                .Configure(MegaPackEverywhereSellingState.DiscountOffer)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferPayPalButtonClicked, MegaPackEverywhereSellingState.OpenPayPalUrlFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferFastSpringButtonClicked, MegaPackEverywhereSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferAlreadyHaveKeyClicked, MegaPackEverywhereSellingState.EnterKeyFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);

            // Entry actions are bound to the parameterized trigger so the offer passed to Fire
            // reaches the handler; firing without parameters would fail on extraction.
            _stateMachine
                .Configure(MegaPackEverywhereSellingState.OpenPayPalUrl)
                .Permit(MegaPackEverywhereStateMachineTrigger.UrlOpened, MegaPackEverywhereSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // After payment opens, key entry goes to the FromDiscount variant so that closing does
            // not show the discount twice.
            _stateMachine
                .Configure(MegaPackEverywhereSellingState.OpenPayPalUrlFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.UrlOpened, MegaPackEverywhereSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            _stateMachine
                .Configure(MegaPackEverywhereSellingState.OpenFastSpringUrl)
                .Permit(MegaPackEverywhereStateMachineTrigger.UrlOpened, MegaPackEverywhereSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            _stateMachine
                .Configure(MegaPackEverywhereSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.UrlOpened, MegaPackEverywhereSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Get key returns to the offer; closing moves on to the discount offer.
            _stateMachine
                .Configure(MegaPackEverywhereSellingState.EnterKey)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.DiscountOffer)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping, MegaPackEverywhereSellingState.EnterKeyTyping)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyGetKey, MegaPackEverywhereSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // Get key goes back to the discount offer, and closing completes the flow.
            _stateMachine
                .Configure(MegaPackEverywhereSellingState.EnterKeyFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Completed)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping, MegaPackEverywhereSellingState.EnterKeyTypingFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyGetKey, MegaPackEverywhereSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // Reentry lets each keystroke fire EnterKeyTyping again and raise the typing event
            // with the new key.
            _stateMachine
                .Configure(MegaPackEverywhereSellingState.EnterKeyTyping)
                .PermitReentry(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.DiscountOffer)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyAccept, MegaPackEverywhereSellingState.EnterKeyAccept)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyGetKey, MegaPackEverywhereSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Both typing states lead to the same EnterKeyAccept state, so after acceptance the
            // discount origin is no longer known.
            _stateMachine
                .Configure(MegaPackEverywhereSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Completed)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyAccept, MegaPackEverywhereSellingState.EnterKeyAccept)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyGetKey, MegaPackEverywhereSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Accepting requires the key as a parameter; the success dialog follows only when the
            // outer code fires SuccessDialogShow.
            _stateMachine
                .Configure(MegaPackEverywhereSellingState.EnterKeyAccept)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Completed)
                .Permit(MegaPackEverywhereStateMachineTrigger.SuccessDialogShow, MegaPackEverywhereSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Closing the installed-key screen returns to Initial without passing through
            // Completed, so Completed is not raised.
            _stateMachine
                .Configure(MegaPackEverywhereSellingState.EnterKeyInstalled)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            _stateMachine
                .Configure(MegaPackEverywhereSellingState.SuccessDialog)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Completed)
                .Permit(MegaPackEverywhereStateMachineTrigger.SuccessDialogOkClicked, MegaPackEverywhereSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // Completed resets itself to Initial through CompletedEventFired, which the entry
            // action fires.
            _stateMachine
                .Configure(MegaPackEverywhereSellingState.Completed)
                .Permit(MegaPackEverywhereStateMachineTrigger.CompletedEventFired, MegaPackEverywhereSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        public MegaPackEverywhereSellingState CurrentState { get; private set; }

        /// <summary>
        /// Every trigger is wrapped as parameterized; the handler reads parameters[0], so
        /// parameterized triggers need at least one argument.
        /// </summary>
        public void Fire(MegaPackEverywhereStateMachineTrigger trigger, params object[] parameters)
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
                MegaPackEverywhereStateMachineTrigger triggerFromStack;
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

        private StateMachine<MegaPackEverywhereSellingState, MegaPackEverywhereStateMachineTrigger>.TriggerWithParameters<object>
            WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger trigger)
        {
            return new StateMachine<MegaPackEverywhereSellingState, MegaPackEverywhereStateMachineTrigger>.TriggerWithParameters<object>(trigger);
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
                Fire(MegaPackEverywhereStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() =>
            {
                SuccessDialog?.Invoke(this, EventArgs.Empty);
                Fire(MegaPackEverywhereStateMachineTrigger.SuccessDialogOkClicked);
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

        private void OnDiscountOfferShow()
        {
            _wrapper.Execute(() => DiscountOfferShow?.Invoke(this, EventArgs.Empty));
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
