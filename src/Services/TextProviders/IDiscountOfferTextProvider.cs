/*
 * Supplies the discount offer's read-only texts, including one for its countdown timer.
 */
namespace Monetization.Services.TextProviders
{
    public interface IDiscountOfferTextProvider
    {
        string PackName { get; }
        string PackOffer { get; }
        string OfferText { get; }
        string TimerText { get; }
    }
}
