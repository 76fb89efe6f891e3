/*
 * Runs the MP3 pack sale as a Stateless graph that is configured entirely in the constructor.
 * Callers advance it with the inherited Fire, passing the offer or the key string as the first
 * parameter wherever a state's entry action reads one. Entry actions raise events through the
 * executor: the offer events here, and the payment, key and completion events in the base. Closing
 * the first offer or a plain key entry state leads to the discount offer. After the discount,
 * every close reaches Completed, which resets the machine to Initial. The referral step stores its
 * return state in a field when OpenReferalUrl is entered and reads that field when
 * OpenedReferalUrl fires.
 */
using System;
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
    public class Mp3PackStateMachine : PackStateMachineBase<Mp3PackSellingState, Mp3PackStateMachineTrigger>, IMp3PackStateMachine
    {
        /// <summary>
        /// The key entry state that OpenedReferalUrl returns to: the FromDiscount one when the
        /// referral link was clicked after the discount offer.
        /// </summary>
        private Mp3PackSellingState _referalUrlReturnState;

        /// <summary>
        /// Raised on every entry into Offer, including the way back from key entry through
        /// EnterKeyGetKey.
        /// </summary>
        public event EventHandler OfferShow;
        /// <summary>
        /// Raised on every entry into DiscountOffer, whether it follows a close or an
        /// EnterKeyGetKey from a FromDiscount key state.
        /// </summary>
        public event EventHandler DiscountOfferShow;
        /// <summary>
        /// Carries the key string given as the first parameter of the EnterKeyGetFreeKey trigger.
        /// </summary>
        public event EventHandler<KeyChangedEventArgs> ReferalUrlOpening;

        /// <summary>
        /// A non-default initial state starts the flow there without running that state's entry
        /// action, because no transition takes place.
        /// </summary>
        public Mp3PackStateMachine(IExecutor wrapper, Mp3PackSellingState initial = Mp3PackSellingState.Initial)
            : base(wrapper, initial, Mp3PackStateMachineTrigger.SuccessDialogOkClicked, Mp3PackStateMachineTrigger.CompletedEventFired)
        {
            // From Initial the flow can only go to the sale offer or to EnterKeyInstalled, and the
            // latter expects the key as the trigger's first parameter.
            Machine
                .Configure(Mp3PackSellingState.Initial)
                .Permit(Mp3PackStateMachineTrigger.OfferShow, Mp3PackSellingState.Offer)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyInstalledShow, Mp3PackSellingState.EnterKeyInstalled);

            // OnEntry runs whatever trigger led here, so OfferShow is raised again after
            // EnterKeyGetKey. Closing this state does not end the flow; it leads to the discount.
            Machine
                .Configure(Mp3PackSellingState.Offer)
                .Permit(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked, Mp3PackSellingState.OpenPayPalUrl)
                .Permit(Mp3PackStateMachineTrigger.OfferFastSpringButtonClicked, Mp3PackSellingState.OpenFastSpringUrl)
                .Permit(Mp3PackStateMachineTrigger.OfferAlreadyHaveKeyClicked, Mp3PackSellingState.EnterKey)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // Offers the same three buttons as Offer, but each one leads to a FromDiscount state.
            // Example: Offer, CloseClicked, DiscountOffer, CloseClicked, Completed, then back to
            // Initial.
            Machine
                .Configure(Mp3PackSellingState.DiscountOffer)
                .Permit(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked, Mp3PackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.OfferFastSpringButtonClicked, Mp3PackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.OfferAlreadyHaveKeyClicked, Mp3PackSellingState.EnterKeyFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);

            // Entry raises UrlPayPalOpening with the offer taken from the button trigger's first
            // parameter. The machine then stays here until the caller fires UrlOpened.
            Machine
                .Configure(Mp3PackSellingState.OpenPayPalUrl)
                .Permit(Mp3PackStateMachineTrigger.UrlOpened, Mp3PackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // Entered from DiscountOffer. UrlOpened leads to EnterKeyFromDiscount, so the discount
            // is not shown a second time.
            Machine
                .Configure(Mp3PackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.UrlOpened, Mp3PackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            Machine
                .Configure(Mp3PackSellingState.OpenFastSpringUrl)
                .Permit(Mp3PackStateMachineTrigger.UrlOpened, Mp3PackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            Machine
                .Configure(Mp3PackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.UrlOpened, Mp3PackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // The first EnterKeyTyping moves to the typing state and needs the typed key as its
            // parameter. Close leads to DiscountOffer, and EnterKeyGetKey returns to Offer.
            Machine
                .Configure(Mp3PackSellingState.EnterKey)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.DiscountOffer)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyTyping, Mp3PackSellingState.EnterKeyTyping)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey, Mp3PackSellingState.OpenReferalUrl)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetKey, Mp3PackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // Differs from EnterKey only in its targets: close completes the flow, typing goes to
            // the FromDiscount typing state, and EnterKeyGetKey returns to DiscountOffer.
            Machine
                .Configure(Mp3PackSellingState.EnterKeyFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyTyping, Mp3PackSellingState.EnterKeyTypingFromDiscount)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey, Mp3PackSellingState.OpenReferalUrl)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetKey, Mp3PackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // PermitReentry makes each EnterKeyTyping exit and re-enter this state, so the
            // OnEntryFrom action raises EnterKeyTyping with every new key. Firing with "A" and
            // then "AB" raises the event twice, with those two values.
            Machine
                .Configure(Mp3PackSellingState.EnterKeyTyping)
                .PermitReentry(Mp3PackStateMachineTrigger.EnterKeyTyping)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.DiscountOffer)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyAccept, Mp3PackSellingState.EnterKeyAccept)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey, Mp3PackSellingState.OpenReferalUrl)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetKey, Mp3PackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            Machine
                .Configure(Mp3PackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(Mp3PackStateMachineTrigger.EnterKeyTyping)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyAccept, Mp3PackSellingState.EnterKeyAccept)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey, Mp3PackSellingState.OpenReferalUrl)
                .Permit(Mp3PackStateMachineTrigger.EnterKeyGetKey, Mp3PackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Both typing states lead here, so the FromDiscount distinction ends at this point and
            // close goes to Completed. EnterKeyAccept must carry the key, because the entry action
            // reads it.
            Machine
                .Configure(Mp3PackSellingState.EnterKeyAccept)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
                .Permit(Mp3PackStateMachineTrigger.SuccessDialogShow, Mp3PackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // The wizard opens the referral page and fires OpenedReferalUrl, which returns to the
            // key entry the link was clicked in.
            Machine
                .Configure(Mp3PackSellingState.OpenReferalUrl)
                .PermitDynamic(Mp3PackStateMachineTrigger.OpenedReferalUrl, () => _referalUrlReturnState)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyGetFreeKey), OnReferalUrlOpening);

            // Close returns straight to Initial without passing through Completed, so the
            // Completed event is not raised for this view.
            Machine
                .Configure(Mp3PackSellingState.EnterKeyInstalled)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(Mp3PackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            Machine
                .Configure(Mp3PackSellingState.SuccessDialog)
                .Permit(Mp3PackStateMachineTrigger.CloseClicked, Mp3PackSellingState.Completed)
                .Permit(Mp3PackStateMachineTrigger.SuccessDialogOkClicked, Mp3PackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // The entry action raises Completed and then fires CompletedEventFired, which returns
            // the same instance to Initial, ready for another sale.
            Machine
                .Configure(Mp3PackSellingState.Completed)
                .Permit(Mp3PackStateMachineTrigger.CompletedEventFired, Mp3PackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// Bound with OnEntry, so it runs however Offer is entered. Raising the event through
        /// Executor.Execute keeps it in line with the base's events.
        /// </summary>
        private void OnOfferShow()
        {
            Executor.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnDiscountOfferShow()
        {
            Executor.Execute(() => DiscountOfferShow?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Uses the overload that also receives the transition, because the return state depends on
        /// the state the referral link was clicked from.
        /// </summary>
        private void OnReferalUrlOpening(object param, StateMachine<Mp3PackSellingState, Mp3PackStateMachineTrigger>.Transition transition)
        {
            // Both FromDiscount key states map to EnterKeyFromDiscount, and all the others map to
            // EnterKey. A click from EnterKeyTypingFromDiscount comes back to
            // EnterKeyFromDiscount, and one from EnterKeyTyping comes back to EnterKey, so a
            // typing state returns as the non-typing key screen.
            _referalUrlReturnState = transition.Source == Mp3PackSellingState.EnterKeyFromDiscount ||
                                     transition.Source == Mp3PackSellingState.EnterKeyTypingFromDiscount
                ? Mp3PackSellingState.EnterKeyFromDiscount
                : Mp3PackSellingState.EnterKey;
            // The field is assigned before the event is raised, so the return state is in place
            // whenever OpenedReferalUrl is fired afterwards.
            Executor.Execute(() =>
            {
                ReferalUrlOpening?.Invoke(this, new KeyChangedEventArgs(ExtractKeyFrom(param)));
            });
        }
    }
}
