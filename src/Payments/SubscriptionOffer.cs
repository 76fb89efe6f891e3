namespace Monetization.Payments
{
    /// <summary>
    /// A recurring offer: Price is charged first, RenewalPrice at each renewal. Without a renewal
    /// price the subscription renews at Price.
    /// </summary>
    public class SubscriptionOffer : Offer
    {
        public SubscriptionOffer(double price, Products product, PackType pack, OfferType type, Currency currency,
            string description = null, double crossedOutPrice = 0, double renewalPrice = 0)
            : base(price, product, pack, type, currency, description, crossedOutPrice)
        {
            RenewalPrice = renewalPrice > 0 ? renewalPrice : price;
        }

        public double RenewalPrice { get; }
    }
}
