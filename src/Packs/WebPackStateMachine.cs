/*
 * Defines the web pack selling flow as a state table on the base class's Machine, with two
 * branches. The first runs from Offer through EnterKey and EnterKeyTyping; the second runs from
 * DiscountOffer through the FromDiscount states. CloseClicked in Offer, EnterKey or EnterKeyTyping
 * moves to DiscountOffer, and nothing in the second branch leads back to Offer. Both branches
 * merge at EnterKeyAccept, then pass SuccessDialog and Completed before resetting to Initial.
 */
using System;
using Common.Tools;

namespace Monetization.Packs
{
    /// <summary>
    /// Drives the web pack sale: offer, discount offer and key entry. States carrying a
    /// FromDiscount suffix remember that the discount was already shown, so closing them ends
    /// the flow instead of showing the discount again.
    /// </summary>
    public class WebPackStateMachine : PackStateMachineBase<WebPackSellingState, WebPackStateMachineTrigger>, IWebPackStateMachine
    {
        /// <summary>
        /// Raised by the Offer entry action each time Offer is entered.
        /// </summary>
        public event EventHandler OfferShow;
        /// <summary>
        /// Raised on each entry into DiscountOffer, whether from Offer's close or from a
        /// FromDiscount key state via EnterKeyGetKey.
        /// </summary>
        public event EventHandler DiscountOfferShow;

        /// <summary>
        /// The two triggers handed to the base are the exits permitted from SuccessDialog and
        /// Completed below, so both places must name the same triggers. The initial parameter lets
        /// a caller start in another state.
        /// </summary>
        public WebPackStateMachine(IExecutor wrapper, WebPackSellingState initial = WebPackSellingState.Initial)
            : base(wrapper, initial, WebPackStateMachineTrigger.SuccessDialogOkClicked, WebPackStateMachineTrigger.CompletedEventFired)
        {
            // Two ways out of Initial: the offer, or the installed-key state reached by
            // EnterKeyInstalledShow.
            Machine
                .Configure(WebPackSellingState.Initial)
                .Permit(WebPackStateMachineTrigger.OfferShow, WebPackSellingState.Offer)
                .Permit(WebPackStateMachineTrigger.EnterKeyInstalledShow, WebPackSellingState.EnterKeyInstalled);

            // For example, Offer, CloseClicked, DiscountOffer, CloseClicked, Completed: the first
            // close never ends the sale.
            Machine
                .Configure(WebPackSellingState.Offer)
                .Permit(WebPackStateMachineTrigger.OfferPayPalButtonClicked, WebPackSellingState.OpenPayPalUrl)
                .Permit(WebPackStateMachineTrigger.OfferFastSpringButtonClicked, WebPackSellingState.OpenFastSpringUrl)
                .Permit(WebPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, WebPackSellingState.EnterKey)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.DiscountOffer)
                .OnEntry(OnOfferShow);

            // Each button here targets the FromDiscount copy of the state that Offer would use.
            Machine
                .Configure(WebPackSellingState.DiscountOffer)
                .Permit(WebPackStateMachineTrigger.OfferPayPalButtonClicked, WebPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(WebPackStateMachineTrigger.OfferFastSpringButtonClicked, WebPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(WebPackStateMachineTrigger.OfferAlreadyHaveKeyClicked, WebPackSellingState.EnterKeyFromDiscount)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Completed)
                .OnEntry(OnDiscountOfferShow);

            // OnEntryFrom ties OnUrlPayPalOpening to the PayPal trigger's parameters; the only
            // permitted exit is UrlOpened.
            Machine
                .Configure(WebPackSellingState.OpenPayPalUrl)
                .Permit(WebPackStateMachineTrigger.UrlOpened, WebPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // Reached from DiscountOffer's PayPal button; UrlOpened leads to EnterKeyFromDiscount.
            Machine
                .Configure(WebPackSellingState.OpenPayPalUrlFromDiscount)
                .Permit(WebPackStateMachineTrigger.UrlOpened, WebPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.OfferPayPalButtonClicked), OnUrlPayPalOpening);

            // Same as OpenPayPalUrl for FastSpring, running OnUrlFastspringOpening instead.
            Machine
                .Configure(WebPackSellingState.OpenFastSpringUrl)
                .Permit(WebPackStateMachineTrigger.UrlOpened, WebPackSellingState.EnterKey)
                .OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // FastSpring version of the discount URL state, also ending in EnterKeyFromDiscount.
            Machine
                .Configure(WebPackSellingState.OpenFastSpringUrlFromDiscount)
                .Permit(WebPackStateMachineTrigger.UrlOpened, WebPackSellingState.EnterKeyFromDiscount)
                .OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.OfferFastSpringButtonClicked), OnUrlFastspringOpening);

            // After paying from Offer, the path is OpenPayPalUrl, UrlOpened, EnterKey, and then
            // CloseClicked shows DiscountOffer instead of completing.
            Machine
                .Configure(WebPackSellingState.EnterKey)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.DiscountOffer)
                .Permit(WebPackStateMachineTrigger.EnterKeyTyping, WebPackSellingState.EnterKeyTyping)
                .Permit(WebPackStateMachineTrigger.EnterKeyGetKey, WebPackSellingState.Offer)
                .OnEntry(OnEnterKeyShow);

            // Discount-branch key entry: EnterKeyGetKey reopens DiscountOffer and CloseClicked
            // completes.
            Machine
                .Configure(WebPackSellingState.EnterKeyFromDiscount)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Completed)
                .Permit(WebPackStateMachineTrigger.EnterKeyTyping, WebPackSellingState.EnterKeyTypingFromDiscount)
                .Permit(WebPackStateMachineTrigger.EnterKeyGetKey, WebPackSellingState.DiscountOffer)
                .OnEntry(OnEnterKeyShow);

            // Each EnterKeyTyping re-enters this state through PermitReentry and runs its entry
            // action again, so OnEnterKeyTyping sees every trigger's parameters in turn.
            Machine
                .Configure(WebPackSellingState.EnterKeyTyping)
                .PermitReentry(WebPackStateMachineTrigger.EnterKeyTyping)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.DiscountOffer)
                .Permit(WebPackStateMachineTrigger.EnterKeyAccept, WebPackSellingState.EnterKeyAccept)
                .Permit(WebPackStateMachineTrigger.EnterKeyGetKey, WebPackSellingState.Offer)
                .OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Discount-branch twin of EnterKeyTyping, with the same re-entry on typing.
            Machine
                .Configure(WebPackSellingState.EnterKeyTypingFromDiscount)
                .PermitReentry(WebPackStateMachineTrigger.EnterKeyTyping)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Completed)
                .Permit(WebPackStateMachineTrigger.EnterKeyAccept, WebPackSellingState.EnterKeyAccept)
                .Permit(WebPackStateMachineTrigger.EnterKeyGetKey, WebPackSellingState.DiscountOffer)
                .OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.EnterKeyTyping), OnEnterKeyTyping);

            // Shared by both typing states; closing from here completes the flow whichever branch
            // the user was in.
            Machine
                .Configure(WebPackSellingState.EnterKeyAccept)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Completed)
                .Permit(WebPackStateMachineTrigger.SuccessDialogShow, WebPackSellingState.SuccessDialog)
                .OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.EnterKeyAccept), OnEnterKeyAccept);

            // Leaves by CloseClicked straight to Initial, bypassing Completed and OnCompleted.
            Machine
                .Configure(WebPackSellingState.EnterKeyInstalled)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Initial)
                .OnEntryFrom(WrapTriggerWithParameters(WebPackStateMachineTrigger.EnterKeyInstalledShow), OnEnterKeyInstalledShow);

            // The success dialog is modal: once its handlers return, the user has dismissed it,
            // so the entry action fires SuccessDialogOkClicked itself.
            Machine
                .Configure(WebPackSellingState.SuccessDialog)
                .Permit(WebPackStateMachineTrigger.CloseClicked, WebPackSellingState.Completed)
                .Permit(WebPackStateMachineTrigger.SuccessDialogOkClicked, WebPackSellingState.Completed)
                .OnEntry(OnSuccessDialog);

            // CompletedEventFired resets to Initial and is the only transition out of Completed.
            Machine
                .Configure(WebPackSellingState.Completed)
                .Permit(WebPackStateMachineTrigger.CompletedEventFired, WebPackSellingState.Initial)
                .OnEntry(OnCompleted);
        }

        /// <summary>
        /// Offer's entry action; when no handler is subscribed, nothing is called.
        /// </summary>
        private void OnOfferShow()
        {
            Executor.Execute(() => OfferShow?.Invoke(this, EventArgs.Empty));
        }

        /// <summary>
        /// DiscountOffer's entry action, invoked through the executor like OnOfferShow.
        /// </summary>
        private void OnDiscountOfferShow()
        {
            Executor.Execute(() => DiscountOfferShow?.Invoke(this, EventArgs.Empty));
        }
    }
}
