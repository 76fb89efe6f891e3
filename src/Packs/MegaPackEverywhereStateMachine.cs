/*
 * Wires a Stateless machine through the MegaPackEverywhere purchase flow: offer, payment link, key
 * entry, acceptance, success dialog and completion. The flow runs on two tracks. States reached
 * from Offer send Close to DiscountOffer, while their FromDiscount twins reached from
 * DiscountOffer send Close straight to Completed. Entry actions either raise this class's events
 * or call inherited handlers such as OnEnterKeyShow and OnCompleted. Parameterised entries use
 * WrapTriggerWithParameters, so a handler receives the values fired with its trigger. Completed
 * returns the machine to Initial, so the flow can run again.
 */
using System;
using Common.Tools;
using Stateless;

namespace Monetization.Packs
{
    public class MegaPackEverywhereStateMachine : PackStateMachineBase<MegaPackEverywhereSellingState, MegaPackEverywhereStateMachineTrigger>, IMegaPackEverywhereStateMachine
    {
        public event EventHandler OfferShow;
        public event EventHandler DiscountOfferShow;

        /// <summary>
        /// The machine starts in whatever state is passed, Initial by default; the two triggers
        /// after it are handed to the base class.
        /// </summary>
        public MegaPackEverywhereStateMachine(IExecutor wrapper, MegaPackEverywhereSellingState initial = MegaPackEverywhereSellingState.Initial)
            : base(wrapper, initial, MegaPackEverywhereStateMachineTrigger.SuccessDialogOkClicked, MegaPackEverywhereStateMachineTrigger.CompletedEventFired)
        {
            // From Initial only these two triggers are permitted, splitting the flow into selling
            // an offer or showing that a key is installed.
            Machine
                .Configure(MegaPackEverywhereSellingState.Initial)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferShow, MegaPackEverywhereSellingState.Offer)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyInstalledShow, MegaPackEverywhereSellingState.EnterKeyInstalled);

            // OnEntry runs on every arrival, including returns from key entry via EnterKeyGetKey,
            // so OfferShow can fire more than once per pass.
            Machine
                .Configure(MegaPackEverywhereSellingState.Offer)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferPayPalButtonClicked, MegaPackEverywhereSellingState.OpenPayPalUrl)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferFastSpringButtonClicked, MegaPackEverywhereSellingState.OpenFastSpringUrl)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferAlreadyHaveKeyClicked, MegaPackEverywhereSellingState.EnterKey)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // Once on the discount track, no trigger leads back to Offer or the main-track states,
            // so every exit from here ends at Completed.
            Machine
                .Configure(MegaPackEverywhereSellingState.DiscountOffer)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferPayPalButtonClicked, MegaPackEverywhereSellingState.OpenPayPalUrlFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferFastSpringButtonClicked, MegaPackEverywhereSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.OfferAlreadyHaveKeyClicked, MegaPackEverywhereSellingState.EnterKeyFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);

            // The handler runs only when the state is entered by OfferPayPalButtonClicked and gets
            // that trigger's parameters; UrlOpened then moves on to key entry.
            Machine
                .Configure(MegaPackEverywhereSellingState.OpenPayPalUrl)
                .Permit(MegaPackEverywhereStateMachineTrigger.UrlOpened, MegaPackEverywhereSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // Same handler as OpenPayPalUrl; only the UrlOpened target differs, keeping the user
            // on the discount track.
            Machine
                .Configure(MegaPackEverywhereSellingState.OpenPayPalUrlFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.UrlOpened, MegaPackEverywhereSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // The FastSpring pair mirrors the PayPal pair, with OnUrlFastspringOpening as the
            // handler.
            Machine
                .Configure(MegaPackEverywhereSellingState.OpenFastSpringUrl)
                .Permit(MegaPackEverywhereStateMachineTrigger.UrlOpened, MegaPackEverywhereSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            Machine
                .Configure(MegaPackEverywhereSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.UrlOpened, MegaPackEverywhereSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Close here goes to DiscountOffer as it does from Offer, and EnterKeyGetKey goes back
            // to Offer.
            Machine
                .Configure(MegaPackEverywhereSellingState.EnterKey)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.DiscountOffer)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping, MegaPackEverywhereSellingState.EnterKeyTyping)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyGetKey, MegaPackEverywhereSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            Machine
                .Configure(MegaPackEverywhereSellingState.EnterKeyFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Completed)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping, MegaPackEverywhereSellingState.EnterKeyTypingFromDiscount)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyGetKey, MegaPackEverywhereSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // PermitReentry makes each further EnterKeyTyping exit and re-enter this state, so
            // OnEnterKeyTyping runs again with each new value.
            Machine
                .Configure(MegaPackEverywhereSellingState.EnterKeyTyping)
                .PermitReentry(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.DiscountOffer)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyAccept, MegaPackEverywhereSellingState.EnterKeyAccept)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyGetKey, MegaPackEverywhereSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Accepting a key leads to the same EnterKeyAccept state as the main track, so after
            // acceptance the machine no longer records which track the key came from.
            Machine
                .Configure(MegaPackEverywhereSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Completed)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyAccept, MegaPackEverywhereSellingState.EnterKeyAccept)
                .Permit(MegaPackEverywhereStateMachineTrigger.EnterKeyGetKey, MegaPackEverywhereSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Both exits, Close and a shown success dialog, end at Completed.
            Machine
                .Configure(MegaPackEverywhereSellingState.EnterKeyAccept)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Completed)
                .Permit(MegaPackEverywhereStateMachineTrigger.SuccessDialogShow, MegaPackEverywhereSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Reachable only from Initial, this state returns there on Close without passing
            // Completed, so OnCompleted does not run.
            Machine
                .Configure(MegaPackEverywhereSellingState.EnterKeyInstalled)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(MegaPackEverywhereStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            Machine
                .Configure(MegaPackEverywhereSellingState.SuccessDialog)
                .Permit(MegaPackEverywhereStateMachineTrigger.CloseClicked, MegaPackEverywhereSellingState.Completed)
                .Permit(MegaPackEverywhereStateMachineTrigger.SuccessDialogOkClicked, MegaPackEverywhereSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // CompletedEventFired, the trigger given to the base class, is the only way out and
            // resets the flow to Initial.
            Machine
                .Configure(MegaPackEverywhereSellingState.Completed)
                .Permit(MegaPackEverywhereStateMachineTrigger.CompletedEventFired, MegaPackEverywhereSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// The event is raised through Executor, so the thread and timing seen by subscribers
        /// depend on the IExecutor passed to the constructor.
        /// </summary>
        private void OnOfferShow()
        {
            Executor.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }

        private void OnDiscountOfferShow()
        {
            Executor.Execute(() => DiscountOfferShow?.Invoke(this, EventArgs.Empty));
        }
    }
}
