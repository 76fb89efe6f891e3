namespace Monetization.Packs
{
    /// <summary>
    /// Triggers for the MP3 pack flow; EnterKeyGetFreeKey and OpenedReferalUrl drive the referral
    /// step.
    /// </summary>
    public enum Mp3PackStateMachineTrigger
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
