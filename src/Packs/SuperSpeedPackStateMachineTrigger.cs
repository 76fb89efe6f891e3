/*
 * Lists the inputs of the super speed pack flow. It matches WebPackStateMachineTrigger name for
 * name, but the two enums do not convert into each other implicitly.
 */
namespace Monetization.Packs
{
    public enum SuperSpeedPackStateMachineTrigger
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
