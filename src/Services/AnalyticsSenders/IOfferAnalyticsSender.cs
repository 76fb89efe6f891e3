/*
 * Reports offer analytics. The source argument is optional and is null when a caller leaves it
 * out.
 */
using Monetization.Payments;

namespace Monetization.Services.AnalyticsSenders
{
    public interface IOfferAnalyticsSender
    {
        void SendShowOfferEvent(string packName, string source = null);

        void SendPaySelectedEvent(IOffer offer, string paymentSystem, string source = null);
    }
}
