namespace Monetization.Packs
{
    /// <summary>
    /// Triggers for the gold pack flow; EnterKeyGetFreeKey and OpenedReferalUrl drive the referral
    /// step.
    /// </summary>
    public enum GoldPackStateMachineTrigger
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
