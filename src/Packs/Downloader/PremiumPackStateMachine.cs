using System;
using System.Collections.Concurrent;
using System.Text;
using Common.Tools;
using Stateless;

namespace Monetization.Packs.Downloader
{
    /// <summary>
    /// Drives the premium pack sale: offer, discount offer and key entry. States carrying a
    /// FromDiscount suffix remember that the discount was already shown, so closing them ends
    /// the flow instead of showing the discount again.
    /// The barrier may come first, and declining the sale ends with the gift.
    /// </summary>
    public class PremiumPackStateMachine : IPremiumPackStateMachine
    {
        /// <summary>
        /// Records every fired trigger so an invalid transition can be reported with the history
        /// that led to it.
        /// </summary>
        private readonly ConcurrentStack<PremiumPackStateMachineTrigger> _triggersStack = new ConcurrentStack<PremiumPackStateMachineTrigger>();

        private readonly IExecutor _wrapper;
        private readonly StateMachine<PremiumPackSellingState, PremiumPackStateMachineTrigger> _stateMachine;

        public event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;
        public event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;
        public event EventHandler BarrierShow;
        public event EventHandler GiftShow;
        public event EventHandler<OfferShownEventArgs> OfferShow;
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
        public PremiumPackStateMachine(IExecutor wrapper, PremiumPackSellingState initial = PremiumPackSellingState.Initial)
        {
            _wrapper = wrapper;
            CurrentState = initial;
            _stateMachine = new StateMachine<PremiumPackSellingState, PremiumPackStateMachineTrigger>(
                () => CurrentState,
                s => CurrentState = s);

            // From Initial the flow starts at the offer, at the barrier or, when a key is already
            // installed, at the installed-key screen.
            _stateMachine
                .Configure(PremiumPackSellingState.Initial)
                .Permit(PremiumPackStateMachineTrigger.OfferShow, PremiumPackSellingState.Offer)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyInstalledShow, PremiumPackSellingState.EnterKeyInstalled)
                .Permit(PremiumPackStateMachineTrigger.BarrierShow, PremiumPackSellingState.Barrier);

            // Accepting the barrier shows the offer; closing it declines the sale, which leads to
            // the gift.
            _stateMachine
                .Configure(PremiumPackSellingState.Barrier)
                .Permit(PremiumPackStateMachineTrigger.OfferShow, PremiumPackSellingState.Offer)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.GiftStateRouter)
                .OnEntry(OnBarrierShow);

            // Closing the first offer leads to the discount offer instead of ending the flow.
            _stateMachine
                .Configure(PremiumPackSellingState.Offer)
                .Permit(PremiumPackStateMachineTrigger.OfferPayPalButtonClicked, PremiumPackSellingState.OpenPayPalUrl)
                .Permit(PremiumPackStateMachineTrigger.OfferFastSpringButtonClicked, PremiumPackSellingState.OpenFastSpringUrl)
                .Permit(PremiumPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, PremiumPackSellingState.EnterKey)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // The discount is the last chance: closing it declines the sale and leads to the gift,
            // and its branches go to FromDiscount states.
            _stateMachine
                .Configure(PremiumPackSellingState.DiscountOffer)
                .Permit(PremiumPackStateMachineTrigger.OfferPayPalButtonClicked, PremiumPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.OfferFastSpringButtonClicked, PremiumPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, PremiumPackSellingState.EnterKeyFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.GiftStateRouter)
                .OnEntry(OnDiscountOfferShow);

            // Entry actions are bound to the parameterized trigger so the offer passed to Fire
            // reaches the handler; firing without parameters would fail on extraction.
            _stateMachine
                .Configure(PremiumPackSellingState.OpenPayPalUrl)
                .Permit(PremiumPackStateMachineTrigger.UrlOpened, PremiumPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // After payment opens, key entry goes to the FromDiscount variant so that closing does
            // not show the discount twice.
            _stateMachine
                .Configure(PremiumPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.UrlOpened, PremiumPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            _stateMachine
                .Configure(PremiumPackSellingState.OpenFastSpringUrl)
                .Permit(PremiumPackStateMachineTrigger.UrlOpened, PremiumPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            _stateMachine
                .Configure(PremiumPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.UrlOpened, PremiumPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Get key returns to the offer; closing moves on to the discount offer.
            _stateMachine
                .Configure(PremiumPackSellingState.EnterKey)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.DiscountOffer)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyTyping, PremiumPackSellingState.EnterKeyTyping)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyGetKey, PremiumPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // Get key goes back to the discount offer, and closing declines the sale.
            _stateMachine
                .Configure(PremiumPackSellingState.EnterKeyFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.GiftStateRouter)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyTyping, PremiumPackSellingState.EnterKeyTypingFromDiscount)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyGetKey, PremiumPackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // Reentry lets each keystroke fire EnterKeyTyping again and raise the typing event
            // with the new key.
            _stateMachine
                .Configure(PremiumPackSellingState.EnterKeyTyping)
                .PermitReentry(PremiumPackStateMachineTrigger.EnterKeyTyping)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.DiscountOffer)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyAccept, PremiumPackSellingState.EnterKeyAccept)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyGetKey, PremiumPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Both typing states lead to the same EnterKeyAccept state, so after acceptance the
            // discount origin is no longer known.
            _stateMachine
                .Configure(PremiumPackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(PremiumPackStateMachineTrigger.EnterKeyTyping)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.GiftStateRouter)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyAccept, PremiumPackSellingState.EnterKeyAccept)
                .Permit(PremiumPackStateMachineTrigger.EnterKeyGetKey, PremiumPackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Accepting requires the key as a parameter; the success dialog follows only when the
            // outer code fires SuccessDialogShow.
            _stateMachine
                .Configure(PremiumPackSellingState.EnterKeyAccept)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.Completed)
                .Permit(PremiumPackStateMachineTrigger.SuccessDialogShow, PremiumPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Closing the installed-key screen returns to Initial without passing through
            // Completed, so Completed is not raised.
            _stateMachine
                .Configure(PremiumPackSellingState.EnterKeyInstalled)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(PremiumPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            _stateMachine
                .Configure(PremiumPackSellingState.SuccessDialog)
                .Permit(PremiumPackStateMachineTrigger.CloseClicked, PremiumPackSellingState.Completed)
                .Permit(PremiumPackStateMachineTrigger.SuccessDialogOkClicked, PremiumPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // Every close that declines the sale comes here, and the router moves on to the gift at
            // once. After a purchase Completed follows without the gift.
            _stateMachine
                .Configure(PremiumPackSellingState.GiftStateRouter)
                .Permit(PremiumPackStateMachineTrigger.GiftShow, PremiumPackSellingState.GiftShow)
                .Permit(PremiumPackStateMachineTrigger.GiftSkip, PremiumPackSellingState.Completed)
                .OnEntry(OnGiftStateRouter);

            // The wizard shows the gift popup (or skips it when the gift is already obtained) and
            // reports nothing back, so the flow completes once the event has been raised.
            _stateMachine
                .Configure(PremiumPackSellingState.GiftShow)
                .Permit(PremiumPackStateMachineTrigger.GiftWasShown, PremiumPackSellingState.Completed)
                .OnEntry(OnGiftShow);

            // Completed resets itself to Initial through CompletedEventFired, which the entry
            // action fires.
            _stateMachine
                .Configure(PremiumPackSellingState.Completed)
                .Permit(PremiumPackStateMachineTrigger.CompletedEventFired, PremiumPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        public PremiumPackSellingState CurrentState { get; private set; }

        /// <summary>
        /// Every trigger is wrapped as parameterized; the handler reads parameters[0], so
        /// parameterized triggers need at least one argument.
        /// </summary>
        public void Fire(PremiumPackStateMachineTrigger trigger, params object[] parameters)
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
                PremiumPackStateMachineTrigger triggerFromStack;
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

        private StateMachine<PremiumPackSellingState, PremiumPackStateMachineTrigger>.TriggerWithParameters<object>
            WrapTriggerWithParameters(PremiumPackStateMachineTrigger trigger)
        {
            return new StateMachine<PremiumPackSellingState, PremiumPackStateMachineTrigger>.TriggerWithParameters<object>(trigger);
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
                Fire(PremiumPackStateMachineTrigger.CompletedEventFired);
            });
        }

        private void OnSuccessDialog()
        {
            _wrapper.Execute(() =>
            {
                SuccessDialog?.Invoke(this, EventArgs.Empty);
                Fire(PremiumPackStateMachineTrigger.SuccessDialogOkClicked);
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

        /// <summary>
        /// The offer counts as shown after the barrier when the barrier was accepted to reach it.
        /// </summary>
        private void OnOfferShow(StateMachine<PremiumPackSellingState, PremiumPackStateMachineTrigger>.Transition transition)
        {
            var afterBarrier = transition.Source == PremiumPackSellingState.Barrier;
            _wrapper.Execute(() => OfferShow?.Invoke(this, new OfferShownEventArgs(afterBarrier)));
        }

        private void OnBarrierShow()
        {
            _wrapper.Execute(() => BarrierShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnGiftStateRouter()
        {
            _wrapper.Execute(() => Fire(PremiumPackStateMachineTrigger.GiftShow));
        }

        private void OnGiftShow()
        {
            _wrapper.Execute(() =>
            {
                GiftShow?.Invoke(this, EventArgs.Empty);
                Fire(PremiumPackStateMachineTrigger.GiftWasShown);
            });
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
