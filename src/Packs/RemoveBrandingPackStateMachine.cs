using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Wizards;
using Stateless;

namespace Monetization.Packs
{
    /// <summary>
    /// Drives the remove branding pack sale: offer, discount offer and key entry. States carrying a
    /// FromDiscount suffix remember that the discount was already shown, so closing them ends
    /// the flow instead of showing the discount again.
    /// This flow has no referral step, so the key entry states ignore EnterKeyGetFreeKey.
    /// </summary>
    public class RemoveBrandingPackStateMachine : IRemoveBrandingPackStateMachine
    {
        /// <summary>
        /// Records every fired trigger so an invalid transition can be reported with the history
        /// that led to it.
        /// </summary>
        private readonly ConcurrentStack<RemoveBrandingPackStateMachineTrigger> _triggersStack = new ConcurrentStack<RemoveBrandingPackStateMachineTrigger>();

        private readonly IExecutor _wrapper;
        private readonly StateMachine<RemoveBrandingPackSellingState, RemoveBrandingPackStateMachineTrigger> _stateMachine;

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
        public RemoveBrandingPackStateMachine(IExecutor wrapper, RemoveBrandingPackSellingState initial = RemoveBrandingPackSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            _stateMachine = new StateMachine<RemoveBrandingPackSellingState, RemoveBrandingPackStateMachineTrigger>(
                () => CurrentState,
                s => CurrentState = s);

            // From Initial the flow starts either at the offer or, when a key is already
            // installed, at the installed-key screen.
            _stateMachine
                .Configure(RemoveBrandingPackSellingState.Initial)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferShow, RemoveBrandingPackSellingState.Offer)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyInstalledShow, RemoveBrandingPackSellingState.EnterKeyInstalled);

            // Closing the first offer leads to the discount offer instead of ending the flow.
            _stateMachine
                .Configure(RemoveBrandingPackSellingState.Offer)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked, RemoveBrandingPackSellingState.OpenPayPalUrl)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferFastSpringButtonClicked, RemoveBrandingPackSellingState.OpenFastSpringUrl)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, RemoveBrandingPackSellingState.EnterKey)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // The discount is the last chance: closing it completes the flow, and its branches go
            // to FromDiscount states.
            _stateMachine
                .Configure(RemoveBrandingPackSellingState.DiscountOffer)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked, RemoveBrandingPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferFastSpringButtonClicked, RemoveBrandingPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, RemoveBrandingPackSellingState.EnterKeyFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);

            // Entry actions are bound to the parameterized trigger so the offer passed to Fire
            // reaches the handler; firing without parameters would fail on extraction.
            _stateMachine
                .Configure(RemoveBrandingPackSellingState.OpenPayPalUrl)
                .Permit(RemoveBrandingPackStateMachineTrigger.UrlOpened, RemoveBrandingPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // After payment opens, key entry goes to the FromDiscount variant so that closing does
            // not show the discount twice.
            _stateMachine
                .Configure(RemoveBrandingPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.UrlOpened, RemoveBrandingPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            _stateMachine
                .Configure(RemoveBrandingPackSellingState.OpenFastSpringUrl)
                .Permit(RemoveBrandingPackStateMachineTrigger.UrlOpened, RemoveBrandingPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            _stateMachine
                .Configure(RemoveBrandingPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.UrlOpened, RemoveBrandingPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Get key returns to the offer; closing moves on to the discount offer.
            _stateMachine
                .Configure(RemoveBrandingPackSellingState.EnterKey)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.DiscountOffer)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping, RemoveBrandingPackSellingState.EnterKeyTyping)
                .Ignore(RemoveBrandingPackStateMachineTrigger.EnterKeyGetFreeKey)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey, RemoveBrandingPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // Get key goes back to the discount offer, and closing completes the flow.
            _stateMachine
                .Configure(RemoveBrandingPackSellingState.EnterKeyFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping, RemoveBrandingPackSellingState.EnterKeyTypingFromDiscount)
                .Ignore(RemoveBrandingPackStateMachineTrigger.EnterKeyGetFreeKey)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey, RemoveBrandingPackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // Reentry lets each keystroke fire EnterKeyTyping again and raise the typing event
            // with the new key.
            _stateMachine
                .Configure(RemoveBrandingPackSellingState.EnterKeyTyping)
                .PermitReentry(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.DiscountOffer)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyAccept, RemoveBrandingPackSellingState.EnterKeyAccept)
                .Ignore(RemoveBrandingPackStateMachineTrigger.EnterKeyGetFreeKey)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey, RemoveBrandingPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Both typing states lead to the same EnterKeyAccept state, so after acceptance the
            // discount origin is no longer known.
            _stateMachine
                .Configure(RemoveBrandingPackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyAccept, RemoveBrandingPackSellingState.EnterKeyAccept)
                .Ignore(RemoveBrandingPackStateMachineTrigger.EnterKeyGetFreeKey)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey, RemoveBrandingPackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Accepting requires the key as a parameter; the success dialog follows only when the
            // outer code fires SuccessDialogShow.
            _stateMachine
                .Configure(RemoveBrandingPackSellingState.EnterKeyAccept)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
                .Permit(RemoveBrandingPackStateMachineTrigger.SuccessDialogShow, RemoveBrandingPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Closing the installed-key screen returns to Initial without passing through
            // Completed, so Completed is not raised.
            _stateMachine
                .Configure(RemoveBrandingPackSellingState.EnterKeyInstalled)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            _stateMachine
                .Configure(RemoveBrandingPackSellingState.SuccessDialog)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
                .Permit(RemoveBrandingPackStateMachineTrigger.SuccessDialogOkClicked, RemoveBrandingPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // Completed resets itself to Initial through CompletedEventFired, which the entry
            // action fires.
            _stateMachine
                .Configure(RemoveBrandingPackSellingState.Completed)
                .Permit(RemoveBrandingPackStateMachineTrigger.CompletedEventFired, RemoveBrandingPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        public RemoveBrandingPackSellingState CurrentState { get; private set; }

        /// <summary>
        /// Every trigger is wrapped as parameterized; the handler reads parameters[0], so
        /// parameterized triggers need at least one argument.
        /// </summary>
        public void Fire(RemoveBrandingPackStateMachineTrigger trigger, params object[] parameters)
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
                RemoveBrandingPackStateMachineTrigger triggerFromStack;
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

        private StateMachine<RemoveBrandingPackSellingState, RemoveBrandingPackStateMachineTrigger>.TriggerWithParameters<object>
            WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger trigger)
        {
            return new StateMachine<RemoveBrandingPackSellingState, RemoveBrandingPackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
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
                Fire(RemoveBrandingPackStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() =>
            {
                SuccessDialog?.Invoke(this, EventArgs.Empty);
                Fire(RemoveBrandingPackStateMachineTrigger.SuccessDialogOkClicked);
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
