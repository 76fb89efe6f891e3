/*
 * Lists the inputs of the super sale pack flow. Beyond the shared triggers it adds
 * EnterKeyGetFreeKey and OpenedReferalUrl.
 */
namespace Monetization.Packs
{
	public enum SuperSalePackStateMachineTrigger
	{
		OfferPayPalButtonClicked, 
		OfferFastSpringButtonClicked, 
		UrlOpened, 
		OfferShow,
		OfferAlreadyHaveKeyClicked, 
		CloseClicked, 
		EnterKeyTyping, 
		EnterKeyGetKey, 
		EnterKeyGetFreeKey,
        EnterKeyAccept,
		EnterKeyInstalledShow, 
		SuccessDialogOkClicked, 
		SuccessDialogShow, 
		CompletedEventFired,
        OpenedReferalUrl
	}
}
