using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Monetization.Wizards;
using Stateless;

namespace Monetization.Packs
{
    /// <summary>
    /// Drives the gold pack sale: offer, discount offer and key entry. States carrying a
    /// FromDiscount suffix remember that the discount was already shown, so closing them ends
    /// the flow instead of showing the discount again.
    /// EnterKeyGetFreeKey opens the referral page from any key entry state.
    /// </summary>
    public class GoldPackStateMachine : IGoldPackStateMachine
    {
        /// <summary>
        /// Records every fired trigger so an invalid transition can be reported with the history
        /// that led to it.
        /// </summary>
        private readonly ConcurrentStack<GoldPackStateMachineTrigger> _triggersStack = new ConcurrentStack<GoldPackStateMachineTrigger>();

        private readonly IExecutor _wrapper;
        private readonly StateMachine<GoldPackSellingState, GoldPackStateMachineTrigger> _stateMachine;
        /// <summary>
        /// The key entry state that OpenedReferalUrl returns to: the FromDiscount one when the
        /// referral link was clicked after the discount offer.
        /// </summary>
        private GoldPackSellingState _referalUrlReturnState;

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
        public GoldPackStateMachine(IExecutor wrapper, GoldPackSellingState initial = GoldPackSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            _stateMachine = new StateMachine<GoldPackSellingState, GoldPackStateMachineTrigger>(
                () => CurrentState,
                s => CurrentState = s);

            // From Initial the flow starts either at the offer or, when a key is already
            // installed, at the installed-key screen.
            _stateMachine
                .Configure(GoldPackSellingState.Initial)
                .Permit(GoldPackStateMachineTrigger.OfferShow, GoldPackSellingState.Offer)
                .Permit(GoldPackStateMachineTrigger.EnterKeyInstalledShow, GoldPackSellingState.EnterKeyInstalled);

            // Closing the first offer leads to the discount offer instead of ending the flow.
            _stateMachine
                .Configure(GoldPackSellingState.Offer)
                .Permit(GoldPackStateMachineTrigger.OfferPayPalButtonClicked, GoldPackSellingState.OpenPayPalUrl)
                .Permit(GoldPackStateMachineTrigger.OfferFastSpringButtonClicked, GoldPackSellingState.OpenFastSpringUrl)
                .Permit(GoldPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, GoldPackSellingState.EnterKey)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // The discount is the last chance: closing it completes the flow, and its branches go
            // to FromDiscount states.
            _stateMachine
                .Configure(GoldPackSellingState.DiscountOffer)
                .Permit(GoldPackStateMachineTrigger.OfferPayPalButtonClicked, GoldPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(GoldPackStateMachineTrigger.OfferFastSpringButtonClicked, GoldPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(GoldPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, GoldPackSellingState.EnterKeyFromDiscount)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);

            // Entry actions are bound to the parameterized trigger so the offer passed to Fire
            // reaches the handler; firing without parameters would fail on extraction.
            _stateMachine
                .Configure(GoldPackSellingState.OpenPayPalUrl)
                .Permit(GoldPackStateMachineTrigger.UrlOpened, GoldPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // After payment opens, key entry goes to the FromDiscount variant so that closing does
            // not show the discount twice.
            _stateMachine
                .Configure(GoldPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(GoldPackStateMachineTrigger.UrlOpened, GoldPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            _stateMachine
                .Configure(GoldPackSellingState.OpenFastSpringUrl)
                .Permit(GoldPackStateMachineTrigger.UrlOpened, GoldPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            _stateMachine
                .Configure(GoldPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(GoldPackStateMachineTrigger.UrlOpened, GoldPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Get key returns to the offer; closing moves on to the discount offer.
            _stateMachine
                .Configure(GoldPackSellingState.EnterKey)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.DiscountOffer)
                .Permit(GoldPackStateMachineTrigger.EnterKeyTyping, GoldPackSellingState.EnterKeyTyping)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetFreeKey, GoldPackSellingState.OpenReferalUrl)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetKey, GoldPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // Get key goes back to the discount offer, and closing completes the flow.
            _stateMachine
                .Configure(GoldPackSellingState.EnterKeyFromDiscount)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
                .Permit(GoldPackStateMachineTrigger.EnterKeyTyping, GoldPackSellingState.EnterKeyTypingFromDiscount)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetFreeKey, GoldPackSellingState.OpenReferalUrl)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetKey, GoldPackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // Reentry lets each keystroke fire EnterKeyTyping again and raise the typing event
            // with the new key.
            _stateMachine
                .Configure(GoldPackSellingState.EnterKeyTyping)
                .PermitReentry(GoldPackStateMachineTrigger.EnterKeyTyping)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.DiscountOffer)
                .Permit(GoldPackStateMachineTrigger.EnterKeyAccept, GoldPackSellingState.EnterKeyAccept)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetFreeKey, GoldPackSellingState.OpenReferalUrl)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetKey, GoldPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Both typing states lead to the same EnterKeyAccept state, so after acceptance the
            // discount origin is no longer known.
            _stateMachine
                .Configure(GoldPackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(GoldPackStateMachineTrigger.EnterKeyTyping)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
                .Permit(GoldPackStateMachineTrigger.EnterKeyAccept, GoldPackSellingState.EnterKeyAccept)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetFreeKey, GoldPackSellingState.OpenReferalUrl)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetKey, GoldPackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Accepting requires the key as a parameter; the success dialog follows only when the
            // outer code fires SuccessDialogShow.
            _stateMachine
                .Configure(GoldPackSellingState.EnterKeyAccept)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
                .Permit(GoldPackStateMachineTrigger.SuccessDialogShow, GoldPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // The wizard opens the referral page and fires OpenedReferalUrl, which returns to the
            // key entry the link was clicked in.
            _stateMachine
                .Configure(GoldPackSellingState.OpenReferalUrl)
                .PermitDynamic(GoldPackStateMachineTrigger.OpenedReferalUrl, () => _referalUrlReturnState)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyGetFreeKey), OnReferalUrlOpening);

            // Closing the installed-key screen returns to Initial without passing through
            // Completed, so Completed is not raised.
            _stateMachine
                .Configure(GoldPackSellingState.EnterKeyInstalled)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            _stateMachine
                .Configure(GoldPackSellingState.SuccessDialog)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
                .Permit(GoldPackStateMachineTrigger.SuccessDialogOkClicked, GoldPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // Completed resets itself to Initial through CompletedEventFired, which the entry
            // action fires.
            _stateMachine
                .Configure(GoldPackSellingState.Completed)
                .Permit(GoldPackStateMachineTrigger.CompletedEventFired, GoldPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        public GoldPackSellingState CurrentState { get; private set; }

        /// <summary>
        /// Every trigger is wrapped as parameterized; the handler reads parameters[0], so
        /// parameterized triggers need at least one argument.
        /// </summary>
        public void Fire(GoldPackStateMachineTrigger trigger, params object[] parameters)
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
                GoldPackStateMachineTrigger triggerFromStack;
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

        private StateMachine<GoldPackSellingState, GoldPackStateMachineTrigger>.TriggerWithParameters<object>
            WrapTriggerWithParameters(GoldPackStateMachineTrigger trigger)
        {
            return new StateMachine<GoldPackSellingState, GoldPackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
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
                Fire(GoldPackStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() =>
            {
                SuccessDialog?.Invoke(this, EventArgs.Empty);
                Fire(GoldPackStateMachineTrigger.SuccessDialogOkClicked);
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

        private void OnReferalUrlOpening(object param, StateMachine<GoldPackSellingState, GoldPackStateMachineTrigger>.Transition transition)
        {
            _referalUrlReturnState = transition.Source == GoldPackSellingState.EnterKeyFromDiscount ||
                                     transition.Source == GoldPackSellingState.EnterKeyTypingFromDiscount
                ? GoldPackSellingState.EnterKeyFromDiscount
                : GoldPackSellingState.EnterKey;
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
