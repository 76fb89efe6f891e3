using System;
using Monetization.Wizards;

namespace Monetization.Packs
{
    /// <summary>
    /// Contract for the gold pack sale flow; the wizard drives it with Fire and reacts through the
    /// events. ReferalUrlOpening carries the key typed when the free-key link was clicked.
    /// </summary>
    public interface IGoldPackStateMachine
    {
        void Fire(GoldPackStateMachineTrigger trigger, params object[] parameters);

        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;

        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;

        event EventHandler OfferShow;

        event EventHandler DiscountOfferShow;

        event EventHandler<KeyChangedEventArgs> ReferalUrlOpening;

        event EventHandler EnterKeyShow;

        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;

        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;

        event EventHandler SuccessDialog;

        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;

        event Action Completed;

        GoldPackSellingState CurrentState { get; }
    }
}
