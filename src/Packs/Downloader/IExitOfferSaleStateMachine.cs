/*
 * Declares the exit offer sale flow as a contract. Callers push ExitOfferStateMachineTrigger
 * inputs into Fire. Progress is exposed through events and through CurrentState, whose values are
 * ExitOfferSellingState members. The triggers and the states are separate enums, so a trigger name
 * such as EnterKeyTyping is not the state of the same name.
 */
using System;

namespace Monetization.Packs.Downloader
{
    public interface IExitOfferSaleStateMachine
    {
        /// <summary>
        /// Extra arguments travel untyped in a params array, so the caller and the implementation
        /// must agree on their count and types for each trigger.
        /// </summary>
        void Fire(ExitOfferStateMachineTrigger trigger, params object[] param);
        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;

        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;

        event EventHandler OfferShow;

        event EventHandler EnterKeyShow;

        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;

        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;

        event EventHandler SuccessDialog;

        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;

        event Action Completed;

        event Action OfferDeclined;

        ExitOfferSellingState CurrentState { get; }
    }

    public enum ExitOfferSellingState
    {
        Initial,
        Offer,
        OpenPayPalUrl,
        OpenFastSpringUrl,
        EnterKey,
        EnterKeyTyping,
        EnterKeyAccept,
        EnterKeyInstalled,
        SuccessDialog,
        Completed
    }

    public enum ExitOfferStateMachineTrigger
    {
        OfferPayPalButtonClicked,
        OfferFastSpringButtonClicked,
        UrlOpened,
        OfferShow,
        OfferAlreadyHaveKeyClicked,
        CloseClicked,
        EnterKeyTyping,
        EnterKeyGetKey,
        EnterKeyAccept,
        EnterKeyInstalledShow,
        SuccessDialogOkClicked,
        SuccessDialogShow,
        CompletedEventFired
    }
}
