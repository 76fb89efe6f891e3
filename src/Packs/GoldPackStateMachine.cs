/*
 * Builds the gold pack sale flow on a Stateless machine: the wizard fires triggers, and each
 * screen state's entry action raises an event through the executor so the UI can show that screen.
 * Closing the offer or the plain key entry leads to the discount offer, while closing the discount
 * offer or a FromDiscount key entry goes straight to Completed, with no gift step. The only state
 * kept outside the machine is _referalUrlReturnState: it is written when OpenReferalUrl is entered
 * and read when OpenedReferalUrl fires, so that trigger must come after the entry. Completed
 * returns to Initial on CompletedEventFired, so one instance can run the flow again.
 */
using System;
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
    public class GoldPackStateMachine : PackStateMachineBase<GoldPackSellingState, GoldPackStateMachineTrigger>, IGoldPackStateMachine
    {
        /// <summary>
        /// The key entry state that OpenedReferalUrl returns to: the FromDiscount one when the
        /// referral link was clicked after the discount offer.
        /// </summary>
        private GoldPackSellingState _referalUrlReturnState;

        /// <summary>
        /// Raised on every entry to Offer, including a return from key entry through
        /// EnterKeyGetKey.
        /// </summary>
        public event EventHandler OfferShow;
        public event EventHandler DiscountOfferShow;
        /// <summary>
        /// Carries what ExtractKeyFrom returns for the parameter passed with EnterKeyGetFreeKey.
        /// </summary>
        public event EventHandler<KeyChangedEventArgs> ReferalUrlOpening;

        /// <summary>
        /// The two triggers passed to the base are the ones the SuccessDialog and Completed states
        /// below leave by.
        /// </summary>
        public GoldPackStateMachine(IExecutor wrapper, GoldPackSellingState initial = GoldPackSellingState.Initial)
            : base(wrapper, initial, GoldPackStateMachineTrigger.SuccessDialogOkClicked, GoldPackStateMachineTrigger.CompletedEventFired)
        {
            // Initial has no CloseClicked exit: from here only the offer or the installed-key
            // screen can be reached.
            Machine
                .Configure(GoldPackSellingState.Initial)
                .Permit(GoldPackStateMachineTrigger.OfferShow, GoldPackSellingState.Offer)
                .Permit(GoldPackStateMachineTrigger.EnterKeyInstalledShow, GoldPackSellingState.EnterKeyInstalled);

            // Closing the offer does not end the flow; it moves to the discount offer.
            Machine
                .Configure(GoldPackSellingState.Offer)
                .Permit(GoldPackStateMachineTrigger.OfferPayPalButtonClicked, GoldPackSellingState.OpenPayPalUrl)
                .Permit(GoldPackStateMachineTrigger.OfferFastSpringButtonClicked, GoldPackSellingState.OpenFastSpringUrl)
                .Permit(GoldPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, GoldPackSellingState.EnterKey)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // Unlike the offer, closing the discount offer ends the flow at once.
            Machine
                .Configure(GoldPackSellingState.DiscountOffer)
                .Permit(GoldPackStateMachineTrigger.OfferPayPalButtonClicked, GoldPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(GoldPackStateMachineTrigger.OfferFastSpringButtonClicked, GoldPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(GoldPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, GoldPackSellingState.EnterKeyFromDiscount)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);

            // The PayPal and FastSpring states differ only in the key entry that UrlOpened leads
            // to, which keeps track of whether the discount was shown.
            Machine
                .Configure(GoldPackSellingState.OpenPayPalUrl)
                .Permit(GoldPackStateMachineTrigger.UrlOpened, GoldPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // Reached from the discount offer, so UrlOpened leads on to EnterKeyFromDiscount.
            Machine
                .Configure(GoldPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(GoldPackStateMachineTrigger.UrlOpened, GoldPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            Machine
                .Configure(GoldPackSellingState.OpenFastSpringUrl)
                .Permit(GoldPackStateMachineTrigger.UrlOpened, GoldPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            Machine
                .Configure(GoldPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(GoldPackStateMachineTrigger.UrlOpened, GoldPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Closing here still leaves the discount offer to show; get key goes back to Offer,
            // which raises OfferShow again.
            Machine
                .Configure(GoldPackSellingState.EnterKey)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.DiscountOffer)
                .Permit(GoldPackStateMachineTrigger.EnterKeyTyping, GoldPackSellingState.EnterKeyTyping)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetFreeKey, GoldPackSellingState.OpenReferalUrl)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetKey, GoldPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // The discount was already shown, so closing completes the flow and get key returns to
            // the discount offer.
            Machine
                .Configure(GoldPackSellingState.EnterKeyFromDiscount)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
                .Permit(GoldPackStateMachineTrigger.EnterKeyTyping, GoldPackSellingState.EnterKeyTypingFromDiscount)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetFreeKey, GoldPackSellingState.OpenReferalUrl)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetKey, GoldPackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // PermitReentry lets each EnterKeyTyping re-enter this state, so OnEnterKeyTyping runs
            // again with that trigger's parameter.
            Machine
                .Configure(GoldPackSellingState.EnterKeyTyping)
                .PermitReentry(GoldPackStateMachineTrigger.EnterKeyTyping)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.DiscountOffer)
                .Permit(GoldPackStateMachineTrigger.EnterKeyAccept, GoldPackSellingState.EnterKeyAccept)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetFreeKey, GoldPackSellingState.OpenReferalUrl)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetKey, GoldPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Same as EnterKeyTyping, except that close completes the flow and get key returns to
            // the discount offer.
            Machine
                .Configure(GoldPackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(GoldPackStateMachineTrigger.EnterKeyTyping)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
                .Permit(GoldPackStateMachineTrigger.EnterKeyAccept, GoldPackSellingState.EnterKeyAccept)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetFreeKey, GoldPackSellingState.OpenReferalUrl)
                .Permit(GoldPackStateMachineTrigger.EnterKeyGetKey, GoldPackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Both typing states lead here, so from this point it no longer matters whether the
            // discount was shown: closing completes the flow either way.
            Machine
                .Configure(GoldPackSellingState.EnterKeyAccept)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
                .Permit(GoldPackStateMachineTrigger.SuccessDialogShow, GoldPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // The wizard opens the referral page and fires OpenedReferalUrl, which returns to the
            // key entry the link was clicked in.
            Machine
                .Configure(GoldPackSellingState.OpenReferalUrl)
                .PermitDynamic(GoldPackStateMachineTrigger.OpenedReferalUrl, () => _referalUrlReturnState)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyGetFreeKey), OnReferalUrlOpening);

            // Closing goes straight back to Initial without passing through Completed, so
            // OnCompleted does not run.
            Machine
                .Configure(GoldPackSellingState.EnterKeyInstalled)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(GoldPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            Machine
                .Configure(GoldPackSellingState.SuccessDialog)
                .Permit(GoldPackStateMachineTrigger.CloseClicked, GoldPackSellingState.Completed)
                .Permit(GoldPackStateMachineTrigger.SuccessDialogOkClicked, GoldPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // CompletedEventFired is the only way out, and it leads back to Initial.
            Machine
                .Configure(GoldPackSellingState.Completed)
                .Permit(GoldPackStateMachineTrigger.CompletedEventFired, GoldPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        private void OnOfferShow()
        {
            Executor.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnDiscountOfferShow()
        {
            Executor.Execute(() => DiscountOfferShow?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Returns to the plain key entry screen, not the typing state: a click in
        /// EnterKeyTypingFromDiscount, for example, returns to EnterKeyFromDiscount.
        /// </summary>
        private void OnReferalUrlOpening(object param, StateMachine<GoldPackSellingState, GoldPackStateMachineTrigger>.Transition transition)
        {
            // Set before the event is queued, so an OpenedReferalUrl fired from a
            // ReferalUrlOpening handler already finds the right return state; sources EnterKey and
            // EnterKeyTyping give EnterKey.
            _referalUrlReturnState = transition.Source == GoldPackSellingState.EnterKeyFromDiscount ||
                                     transition.Source == GoldPackSellingState.EnterKeyTypingFromDiscount
                ? GoldPackSellingState.EnterKeyFromDiscount
                : GoldPackSellingState.EnterKey;
            Executor.Execute(() =>
            {
                // The key comes from the parameter passed with the EnterKeyGetFreeKey trigger.
                ReferalUrlOpening?.Invoke(this, new KeyChangedEventArgs(ExtractKeyFrom(param)));
            });
        }
    }
}
