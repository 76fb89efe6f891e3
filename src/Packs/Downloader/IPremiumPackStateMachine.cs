/*
 * Declares the premium pack sale flow as a contract, driven by PremiumPackStateMachineTrigger
 * values passed to Fire and followed through events and CurrentState. Next to the exit offer flow
 * it adds barrier, gift and discount offer steps. It has no OfferDeclined event.
 */
using System;

namespace Monetization.Packs.Downloader
{
    public interface IPremiumPackStateMachine
    {
        void Fire(PremiumPackStateMachineTrigger trigger, params object[] param);
        event EventHandler<OfferAcceptedEventArgs> UrlFastspringOpening;

        event EventHandler<OfferAcceptedEventArgs> UrlPayPalOpening;

        event EventHandler BarrierShow;

        event EventHandler GiftShow;

        /// <summary>
        /// OfferShow is the only show event here that carries its own argument type.
        /// </summary>
        event EventHandler<OfferShownEventArgs> OfferShow;

        event EventHandler DiscountOfferShow;

        event EventHandler EnterKeyShow;

        event EventHandler<KeyChangedEventArgs> EnterKeyTyping;

        event EventHandler<KeyChangedEventArgs> EnterKeyAccept;

        event EventHandler SuccessDialog;

        event EventHandler<KeyChangedEventArgs> EnterKeyInstalled;

        event Action Completed;

        PremiumPackSellingState CurrentState { get; }
    }

    public enum PremiumPackSellingState
    {
        Initial,
        Barrier,
        GiftStateRouter,
        Offer,
        OpenPayPalUrl,
        OpenFastSpringUrl,
        EnterKey,
        EnterKeyTyping,
        /// <summary>
        /// The states from DiscountOffer to EnterKeyTypingFromDiscount repeat the ones from Offer
        /// to EnterKeyTyping. A path that starts from the discount offer therefore stays apart from
        /// one that starts from the regular offer.
        /// </summary>
        DiscountOffer,
        OpenPayPalUrlFromDiscount,
        OpenFastSpringUrlFromDiscount,
        EnterKeyFromDiscount,
        EnterKeyTypingFromDiscount,
        EnterKeyAccept,
        EnterKeyInstalled,
        SuccessDialog,
        Completed,
        GiftShow
    }

    public enum PremiumPackStateMachineTrigger
    {
        OfferPayPalButtonClicked,
        OfferFastSpringButtonClicked,
        UrlOpened,
        BarrierShow, 
        OfferShow,
        OfferAlreadyHaveKeyClicked,
        CloseClicked,
        EnterKeyTyping,
        EnterKeyGetKey,
        EnterKeyAccept,
        EnterKeyInstalledShow,
        SuccessDialogOkClicked,
        SuccessDialogShow,
        CompletedEventFired,
        GiftSkip,
        GiftShow,
        GiftWasShown
    }
}
