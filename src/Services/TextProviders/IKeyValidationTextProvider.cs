/*
 * Supplies the messages for key validation outcomes: an illegal key, an already activated key, a
 * key already installed on this PC or an expired key. It also supplies instructions, a thank-you
 * text and an entry prompt.
 */
namespace Monetization.Services.TextProviders
{
    public interface IKeyValidationTextProvider
    {
        string KeyInstructionsText { get; }
        string ThankYouText { get; }
        string IllegalKeyText { get; }
        string HasAlreadyBeenActivatedText { get; }
        string HasAlreadyInstalledOnCurrentPcText { get; }
        string UnsuccessfulCaseHandlingInstructionsText { get; }
        string EnterKeyOrEmailText { get; }
        string KeyHasExpiredText { get; }
    }
}
