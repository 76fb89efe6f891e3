using System;
using Monetization.Wizards;

namespace Monetization.Packs
{
    /// <summary>
    /// Contract for the super sale pack sale flow; the wizard drives it with Fire and reacts
    /// through the events.
    /// </summary>
    public interface ISuperSalePackStateMachine
    {
        void Fire(SuperSalePackStateMachineTrigger trigger, params object[] parameters);

        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;

        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;

        event EventHandler OfferShow;

        event EventHandler EnterKeyShow;

        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;

        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;

        event EventHandler SuccessDialog;

        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;

        event Action Completed;

        SuperSalePackSellingState CurrentState { get; }
    }
}
