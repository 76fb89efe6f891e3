/*
 * Reports discount offer analytics: the offer being shown for a named pack, and an offer chosen
 * with a named payment system.
 */
using Monetization.Payments;

namespace Monetization.Services.AnalyticsSenders
{
    public interface IDiscountOfferAnalyticsSender
    {
        void SendShowDiscountOfferEvent(string packName);

        void SendPaySelectedDiscountEvent(IOffer offer, string paymentSystem);
    }
}
