/*
 * Lists the triggers that move the subtitles pack selling flow, from showing the offer through key
 * entry and the success dialog to completion.
 */
namespace Monetization.Packs
{
    /// <summary>
    /// Triggers for the subtitles pack flow.
    /// </summary>
    public enum SubtitlesPackStateMachineTrigger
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
