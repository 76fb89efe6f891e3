/*
 * Runs the remove branding pack sale over the base's Stateless machine, with its state graph
 * configured in the constructor. Callers step it with Fire and must pass the offer or the key
 * string first wherever the entered state reads one. Declining the offer, or a plain key entry
 * state, leads once to the discount offer. After that, every close reaches Completed, which raises
 * Completed and resets to Initial. Its key entry states accept EnterKeyGetFreeKey without moving
 * and without raising anything.
 */
using System;
using Common.Tools;
using Monetization.Wizards;

namespace Monetization.Packs
{
    /// <summary>
    /// Drives the remove branding pack sale: offer, discount offer and key entry. States carrying a
    /// FromDiscount suffix remember that the discount was already shown, so closing them ends
    /// the flow instead of showing the discount again.
    /// This flow has no referral step, so the key entry states ignore EnterKeyGetFreeKey.
    /// </summary>
    public class RemoveBrandingPackStateMachine : PackStateMachineBase<RemoveBrandingPackSellingState, RemoveBrandingPackStateMachineTrigger>, IRemoveBrandingPackStateMachine
    {
        /// <summary>
        /// Raised on every entry into Offer, including the way back through EnterKeyGetKey.
        /// </summary>
        public event EventHandler OfferShow;
        /// <summary>
        /// Raised on every entry into DiscountOffer.
        /// </summary>
        public event EventHandler DiscountOfferShow;

        /// <summary>
        /// Any initial state other than Initial starts the flow there without running that state's
        /// entry action.
        /// </summary>
        public RemoveBrandingPackStateMachine(IExecutor wrapper, RemoveBrandingPackSellingState initial = RemoveBrandingPackSellingState.Initial)
            : base(wrapper, initial, RemoveBrandingPackStateMachineTrigger.SuccessDialogOkClicked, RemoveBrandingPackStateMachineTrigger.CompletedEventFired)
        {
            // Initial either starts the sale or shows EnterKeyInstalled, whose trigger must carry
            // the key.
            Machine
                .Configure(RemoveBrandingPackSellingState.Initial)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferShow, RemoveBrandingPackSellingState.Offer)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyInstalledShow, RemoveBrandingPackSellingState.EnterKeyInstalled);

            // Close leads to the discount offer and not to the end. The payment buttons need the
            // offer as their first parameter, because the URL states read it on entry.
            Machine
                .Configure(RemoveBrandingPackSellingState.Offer)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked, RemoveBrandingPackSellingState.OpenPayPalUrl)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferFastSpringButtonClicked, RemoveBrandingPackSellingState.OpenFastSpringUrl)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, RemoveBrandingPackSellingState.EnterKey)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // Each button leads to a FromDiscount state, so a later close ends the flow. Example:
            // Offer, CloseClicked, DiscountOffer, CloseClicked, Completed, Initial.
            Machine
                .Configure(RemoveBrandingPackSellingState.DiscountOffer)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked, RemoveBrandingPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferFastSpringButtonClicked, RemoveBrandingPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, RemoveBrandingPackSellingState.EnterKeyFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);

            // Entry raises UrlPayPalOpening with the offer, and the machine waits here until the
            // caller fires UrlOpened.
            Machine
                .Configure(RemoveBrandingPackSellingState.OpenPayPalUrl)
                .Permit(RemoveBrandingPackStateMachineTrigger.UrlOpened, RemoveBrandingPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // UrlOpened leads to EnterKeyFromDiscount, so the discount is not offered again.
            Machine
                .Configure(RemoveBrandingPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.UrlOpened, RemoveBrandingPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            Machine
                .Configure(RemoveBrandingPackSellingState.OpenFastSpringUrl)
                .Permit(RemoveBrandingPackStateMachineTrigger.UrlOpened, RemoveBrandingPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            Machine
                .Configure(RemoveBrandingPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.UrlOpened, RemoveBrandingPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // Ignore makes EnterKeyGetFreeKey a no-op here: there is no exit, no entry and no
            // exception from Fire, though the trigger still goes onto the history stack.
            Machine
                .Configure(RemoveBrandingPackSellingState.EnterKey)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.DiscountOffer)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping, RemoveBrandingPackSellingState.EnterKeyTyping)
                .Ignore(RemoveBrandingPackStateMachineTrigger.EnterKeyGetFreeKey)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey, RemoveBrandingPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // Close completes the flow, and EnterKeyGetKey returns to DiscountOffer instead of
            // Offer.
            Machine
                .Configure(RemoveBrandingPackSellingState.EnterKeyFromDiscount)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping, RemoveBrandingPackSellingState.EnterKeyTypingFromDiscount)
                .Ignore(RemoveBrandingPackStateMachineTrigger.EnterKeyGetFreeKey)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey, RemoveBrandingPackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // PermitReentry re-runs the OnEntryFrom action on every EnterKeyTyping, so the event
            // is raised once per typed key. Firing with "A" and then "AB" raises it twice.
            Machine
                .Configure(RemoveBrandingPackSellingState.EnterKeyTyping)
                .PermitReentry(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.DiscountOffer)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyAccept, RemoveBrandingPackSellingState.EnterKeyAccept)
                .Ignore(RemoveBrandingPackStateMachineTrigger.EnterKeyGetFreeKey)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey, RemoveBrandingPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Close completes the flow, EnterKeyGetKey returns to DiscountOffer, and acceptance
            // leads to the same EnterKeyAccept state as plain typing.
            Machine
                .Configure(RemoveBrandingPackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyAccept, RemoveBrandingPackSellingState.EnterKeyAccept)
                .Ignore(RemoveBrandingPackStateMachineTrigger.EnterKeyGetFreeKey)
                .Permit(RemoveBrandingPackStateMachineTrigger.EnterKeyGetKey, RemoveBrandingPackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Entry raises EnterKeyAccept with the key from the trigger. SuccessDialogShow moves
            // on to the dialog, and close completes the flow.
            Machine
                .Configure(RemoveBrandingPackSellingState.EnterKeyAccept)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
                .Permit(RemoveBrandingPackStateMachineTrigger.SuccessDialogShow, RemoveBrandingPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Close returns to Initial directly, so no Completed event is raised for this view.
            Machine
                .Configure(RemoveBrandingPackSellingState.EnterKeyInstalled)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(RemoveBrandingPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            Machine
                .Configure(RemoveBrandingPackSellingState.SuccessDialog)
                .Permit(RemoveBrandingPackStateMachineTrigger.CloseClicked, RemoveBrandingPackSellingState.Completed)
                .Permit(RemoveBrandingPackStateMachineTrigger.SuccessDialogOkClicked, RemoveBrandingPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // The entry action raises Completed and then fires CompletedEventFired, which brings
            // the instance back to Initial.
            Machine
                .Configure(RemoveBrandingPackSellingState.Completed)
                .Permit(RemoveBrandingPackStateMachineTrigger.CompletedEventFired, RemoveBrandingPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// Bound with OnEntry, so it runs however Offer is entered.
        /// </summary>
        private void OnOfferShow()
        {
            Executor.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// Bound with OnEntry, so it runs on every entry into DiscountOffer.
        /// </summary>
        private void OnDiscountOfferShow()
        {
            Executor.Execute(() => DiscountOfferShow?.Invoke(this, EventArgs.Empty));
        }
    }
}
