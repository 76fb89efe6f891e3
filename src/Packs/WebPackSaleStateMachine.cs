/*
 * Defines the states and inputs of the web pack sale flow. Its states are those of
 * PremiumPackSellingState without the barrier and gift states.
 */
using Monetization.Payments;
using Stateless;

namespace Monetization.Packs
{
	public enum WebPackSellingState
	{
		Initial,
		Offer,
		OpenPayPalUrl,
		OpenFastSpringUrl,
		EnterKey,
		EnterKeyTyping,
		/// <summary>
		/// From here the FromDiscount states repeat the plain offer path, so the two entry routes
		/// stay apart.
		/// </summary>
		DiscountOffer,
		OpenPayPalUrlFromDiscount,
		OpenFastSpringUrlFromDiscount,
		EnterKeyFromDiscount,
		EnterKeyTypingFromDiscount,
		EnterKeyAccept,
		EnterKeyInstalled,
		SuccessDialog,
		Completed
	}

    public enum WebPackStateMachineTrigger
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
