/*
 * Produces a direct contextual-commerce payment link. The country, analytics sender and URI
 * provider are fixed per generator, while price, product and session come from each payment
 * request. The product id comes from the shared canonical mapping rather than from a switch in
 * this class.
 */
using Common.Tools;

namespace Monetization.Payments
{
    public class FvcFastSpringLinkGenerator : ILinkGenerator
    {
        private readonly string _country;
        private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;
        private readonly DefaultPaymentUriProviders.IUriProvider _contextualCommerceUriProvider;
       
        public FvcFastSpringLinkGenerator(string country, IWebPaymentAnalyticsSender webPaymentAnalyticsSender, DefaultPaymentUriProviders.IUriProvider contextualCommerceUriProvider)
        {
            _country = country;
            _webPaymentAnalyticsSender = webPaymentAnalyticsSender;
            _contextualCommerceUriProvider = contextualCommerceUriProvider;
        }

        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            // A new payment object is made on each call, so the session guid set below belongs to
            // this link only.
            var contextualCommercePayment = new DirectContextualCommercePayment(_webPaymentAnalyticsSender, paymentInfo.Offer.Price, _contextualCommerceUriProvider, OfferNameToCanonicalProductIdMapping.GetCanonicalProductId(paymentInfo.Offer.Product), _country);

            contextualCommercePayment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);

            return contextualCommercePayment.GenerateLink();
        }
    }
}
