namespace Monetization.Packs
{
    /// <summary>
    /// Triggers for the infinite pack flow; EnterKeyKeyChanged carries each typed key.
    /// </summary>
    public enum InfinitePackStateMachineTrigger
    {
        OfferPayPalButtonClicked,
        OfferFastSpringButtonClicked,
        UrlOpened,
        BarrierShow,
        OfferShow,
        OfferAlreadyHaveKeyClicked,
        CloseClicked,
        EnterKeyKeyChanged,
        EnterKeyGetKey,
        EnterKeyAccept,
        EnterKeyInstalledShow,
        SuccessDialogOkClicked,
        SuccessDialogShow,
        CompletedEventFired
    }
}
