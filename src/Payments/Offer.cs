namespace Monetization.Payments
{
    /// <summary>
    /// A one-off offer; the currency defaults to USD and the crossed-out price to none.
    /// </summary>
    public class Offer : IOffer
    {
        public Offer(double price, Products product, PackType pack, OfferType type, Currency currency = Currency.Usd,
            string description = null, double crossedOutPrice = 0)
        {
            Price = price;
            Product = product;
            Pack = pack;
            Type = type;
            Currency = currency;
            Description = description;
            CrossedOutPrice = crossedOutPrice;
        }

        public double Price { get; }

        public Products Product { get; }

        public PackType Pack { get; }

        public OfferType Type { get; }

        public Currency Currency { get; }

        /// <summary>
        /// Optional text shown under the offer; null shows nothing.
        /// </summary>
        public string Description { get; }

        public double CrossedOutPrice { get; }
    }
}
