using System;

namespace Monetization.Packs
{
    /// <summary>
    /// Contract for the web pack sale flow; the wizard drives it with Fire and reacts through the
    /// events.
    /// </summary>
    public interface IWebPackStateMachine
    {
        void Fire(WebPackStateMachineTrigger trigger, params object[] parameters);

        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;

        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;

        event EventHandler OfferShow;

        event EventHandler DiscountOfferShow;

        event EventHandler EnterKeyShow;

        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;

        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;

        event EventHandler SuccessDialog;

        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;

        event Action Completed;

        WebPackSellingState CurrentState { get; }
    }
}
