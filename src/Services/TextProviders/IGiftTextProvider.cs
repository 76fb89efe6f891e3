/*
 * Supplies the gift screen's header, body and button texts.
 */
namespace Monetization.Services.TextProviders
{
    public interface IGiftTextProvider
    {
        string GiftHeaderText { get; }

        string GiftBodyText { get; }

        string GiftButtonText { get; }
    }
}
