namespace Monetization.Payments
{
    /// <summary>
    /// One product at one price, as shown on an offer form and sent to a payment system.
    /// </summary>
    public interface IOffer
    {
        double Price { get; }

        Products Product { get; }

        PackType Pack { get; }

        OfferType Type { get; }

        Currency Currency { get; }

        /// <summary>
        /// The regular price shown struck through beside Price; 0 when there is none.
        /// </summary>
        double CrossedOutPrice { get; }
    }
}
