using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Wizards;
using Stateless;

namespace Monetization.Packs
{
    /// <summary>
    /// Drives the MP3 pack sale: offer, discount offer and key entry. States carrying a
    /// FromDiscount suffix remember that the discount was already shown, so closing them ends
    /// the flow instead of showing the discount again.
    /// EnterKeyGetFreeKey opens the referral page from any key entry state.
    /// </summary>
    public class Mp3PackStateMachine : IMp3PackStateMachine
    {
        /// <summary>
        /// Records every fired trigger so an invalid transition can be reported with the history
        /// that led to it.
        /// </summary>
        private readonly ConcurrentStack<Mp3PackStateMachineTrigger> _triggersStack = new ConcurrentStack<Mp3PackStateMachineTrigger>();

        private readonly IExecutor _wrapper;
        private readonly StateMachine<Mp3PackSellingState, Mp3PackStateMachineTrigger> _stateMachine;
        /// <summary>
        /// The key entry state that OpenedReferalUrl returns to: the FromDiscount one when the
        /// referral link was clicked after the discount offer.
        /// </summary>
        private Mp3PackSellingState _referalUrlReturnState;

        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        public event EventHandler OfferShow;
        public event EventHandler DiscountOfferShow;
        public event EventHandler<KeyChangedEventArgs> EnterKeyTyping;
        public event EventHandler<KeyChangedEventArgs> EnterKeyAccept;
        public event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;
        public event EventHandler<KeyChangedEventArgs> ReferalUrlOpening;
        public event EventHandler EnterKeyShow;
        public event EventHandler SuccessDialog;
        public event Action Completed;

        /// <summary>
        /// State is held in CurrentState through accessor lambdas, so the machine can start in any
        /// given state.
        /// </summary>
        public Mp3PackStateMachine(IExecutor wrapper, Mp3PackSellingState initial = Mp3PackSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            _stateMachine = new StateMachine<Mp3PackSellingState, Mp3PackStateMachineTrigger>(
                () => CurrentState,
                s => CurrentState = s);

            // From Initial the flow starts either at the offer or, when a key is already
            // installed, at the installed-key screen.
            _stateMachine
                .Configure(Mp3PackSellingState.Initial)
                .Permit(Mp3PackStateMachineTrigger.OfferShow, Mp3PackSellingState.Offer)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyInstalledShow, Mp3PackSellingState.EnterKeyInstalled);

            // Closing the first offer leads to the discount offer instead of ending the flow.
            _stateMachine
                .Configure(Mp3PackSellingState.Offer)
                .Permit(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked, Mp3PackSellingState.OpenPayPalUrl)
                .Permit(Mp3PackStateMachineTrigger.OfferFastSpringButtonClicked, Mp3PackSellingState.OpenFastSpringUrl)
                .Permit(Mp3PackStateMachineTrigger.OfferAlreadyHaveKeyClicked, Mp3PackSellingState.EnterKey)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // The discount is the last chance: closing it completes the flow, and its branches go
            // to FromDiscount states.
            _stateMachine
                .Configure(Mp3PackSellingState.DiscountOffer)
                .Permit(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked, Mp3PackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.OfferFastSpringButtonClicked, Mp3PackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.OfferAlreadyHaveKeyClicked, Mp3PackSellingState.EnterKeyFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);

            // Entry actions are bound to the parameterized trigger so the offer passed to Fire
            // reaches the handler; firing without parameters would fail on extraction.
            _stateMachine
                .Configure(Mp3PackSellingState.OpenPayPalUrl)
                .Permit(Mp3PackStateMachineTrigger.UrlOpened, Mp3PackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // After payment opens, key entry goes to the FromDiscount variant so that closing does
            // not show the discount twice.
            _stateMachine
                .Configure(Mp3PackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.UrlOpened, Mp3PackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            _stateMachine
                .Configure(Mp3PackSellingState.OpenFastSpringUrl)
                .Permit(Mp3PackStateMachineTrigger.UrlOpened, Mp3PackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            _stateMachine
                .Configure(Mp3PackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.UrlOpened, Mp3PackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Get key returns to the offer; closing moves on to the discount offer.
            _stateMachine
                .Configure(Mp3PackSellingState.EnterKey)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.DiscountOffer)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyTyping, Mp3PackSellingState.EnterKeyTyping)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey, Mp3PackSellingState.OpenReferalUrl)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetKey, Mp3PackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // Get key goes back to the discount offer, and closing completes the flow.
            _stateMachine
                .Configure(Mp3PackSellingState.EnterKeyFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyTyping, Mp3PackSellingState.EnterKeyTypingFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey, Mp3PackSellingState.OpenReferalUrl)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetKey, Mp3PackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // Reentry lets each keystroke fire EnterKeyTyping again and raise the typing event
            // with the new key.
            _stateMachine
                .Configure(Mp3PackSellingState.EnterKeyTyping)
                .PermitReentry(Mp3PackStateMachineTrigger.EnterKeyTyping)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.DiscountOffer)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyAccept, Mp3PackSellingState.EnterKeyAccept)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey, Mp3PackSellingState.OpenReferalUrl)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetKey, Mp3PackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Both typing states lead to the same EnterKeyAccept state, so after acceptance the
            // discount origin is no longer known.
            _stateMachine
                .Configure(Mp3PackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(Mp3PackStateMachineTrigger.EnterKeyTyping)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyAccept, Mp3PackSellingState.EnterKeyAccept)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey, Mp3PackSellingState.OpenReferalUrl)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetKey, Mp3PackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Accepting requires the key as a parameter; the success dialog follows only when the
            // outer code fires SuccessDialogShow.
            _stateMachine
                .Configure(Mp3PackSellingState.EnterKeyAccept)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
                .Permit(Mp3PackStateMachineTrigger.SuccessDialogShow, Mp3PackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // The wizard opens the referral page and fires OpenedReferalUrl, which returns to the
            // key entry the link was clicked in.
            _stateMachine
                .Configure(Mp3PackSellingState.OpenReferalUrl)
                .PermitDynamic(Mp3PackStateMachineTrigger.OpenedReferalUrl, () => _referalUrlReturnState)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey), OnReferalUrlOpening);

            // Closing the installed-key screen returns to Initial without passing through
            // Completed, so Completed is not raised.
            _stateMachine
                .Configure(Mp3PackSellingState.EnterKeyInstalled)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            _stateMachine
                .Configure(Mp3PackSellingState.SuccessDialog)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
                .Permit(Mp3PackStateMachineTrigger.SuccessDialogOkClicked, Mp3PackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // Completed resets itself to Initial through CompletedEventFired, which the entry
            // action fires.
            _stateMachine
                .Configure(Mp3PackSellingState.Completed)
                .Permit(Mp3PackStateMachineTrigger.CompletedEventFired, Mp3PackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        public Mp3PackSellingState CurrentState { get; private set; }

        /// <summary>
        /// Every trigger is wrapped as parameterized; the handler reads parameters[0], so
        /// parameterized triggers need at least one argument.
        /// </summary>
        public void Fire(Mp3PackStateMachineTrigger trigger, params object[] parameters)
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
                Mp3PackStateMachineTrigger triggerFromStack;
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

        private StateMachine<Mp3PackSellingState, Mp3PackStateMachineTrigger>.TriggerWithParameters<object>
            WrapTriggerWithParameters(Mp3PackStateMachineTrigger trigger)
        {
            return new StateMachine<Mp3PackSellingState, Mp3PackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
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
                Fire(Mp3PackStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() =>
            {
                SuccessDialog?.Invoke(this, EventArgs.Empty);
                Fire(Mp3PackStateMachineTrigger.SuccessDialogOkClicked);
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

        private void OnReferalUrlOpening(object param, StateMachine<Mp3PackSellingState, Mp3PackStateMachineTrigger>.Transition transition)
        {
            _referalUrlReturnState = transition.Source == Mp3PackSellingState.EnterKeyFromDiscount ||
                                     transition.Source == Mp3PackSellingState.EnterKeyTypingFromDiscount
                ? Mp3PackSellingState.EnterKeyFromDiscount
                : Mp3PackSellingState.EnterKey;
            _wrapper.Execute(() =>
            {
                ReferalUrlOpening?.Invoke(this, new KeyChangedEventArgs(ExtractKeyFrom(param)));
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
