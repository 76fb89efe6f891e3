using System;
using Monetization.Wizards;

namespace Monetization.Packs
{
    /// <summary>
    /// Contract for the MP3 pack sale flow; the wizard drives it with Fire and reacts through the
    /// events. ReferalUrlOpening carries the key typed when the free-key link was clicked.
    /// </summary>
    public interface IMp3PackStateMachine
    {
        void Fire(Mp3PackStateMachineTrigger trigger, params object[] parameters);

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

        Mp3PackSellingState CurrentState { get; }
    }
}
