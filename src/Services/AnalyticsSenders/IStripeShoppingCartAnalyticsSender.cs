/*
 * Reports shopping cart analytics tagged with the offer type and with whether it is a discount
 * sale. The open event also records whether Stripe is used.
 */
using Monetization.Payments;

namespace Monetization.Services.AnalyticsSenders
{
    public interface IStripeShoppingCartAnalyticsSender
    {
        void SendOpenShoppingCartEvent(bool useStripe, OfferType offerType, bool isDiscountSelling);

        void SendClickPayEvent(OfferType offerType, bool isDiscountSelling);
    }
}
