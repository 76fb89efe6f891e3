using System;

namespace Monetization.Packs
{
    /// <summary>
    /// Contract for the mega pack everywhere sale flow; the wizard drives it with Fire and reacts
    /// through the events.
    /// </summary>
    public interface IMegaPackEverywhereStateMachine
    {
        void Fire(MegaPackEverywhereStateMachineTrigger trigger, params object[] parameters);

        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;

        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;

        event EventHandler OfferShow;

        event EventHandler DiscountOfferShow;

        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;

        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;

        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;

        event EventHandler EnterKeyShow;

        event EventHandler SuccessDialog;

        event Action Completed;

        MegaPackEverywhereSellingState CurrentState { get; }
    }
}
