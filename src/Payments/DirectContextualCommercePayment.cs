using System;
using Monetization.Payments.DefaultPaymentUriProviders;

namespace Monetization.Payments
{
    /// <summary>
    /// A contextual commerce checkout of one store product at the offer's price, for the buyer's
    /// country; the link is reported to the web payment analytics when it is built.
    /// </summary>
    public class DirectContextualCommercePayment
    {
        private readonly IWebPaymentAnalyticsSender _webPaymentAnalyticsSender;
        private readonly double _price;
        private readonly IUriProvider _uriProvider;
        private readonly string _productId;
        private readonly string _country;
        private Guid _paymentSessionGuid;

        public DirectContextualCommercePayment(IWebPaymentAnalyticsSender webPaymentAnalyticsSender, double price,
            IUriProvider uriProvider, string productId, string country)
        {
            _webPaymentAnalyticsSender = webPaymentAnalyticsSender;
            _price = price;
            _uriProvider = uriProvider;
            _productId = productId;
            _country = country;
        }

        public void SetPaymentSessionGuid(Guid paymentSessionGuid)
        {
            _paymentSessionGuid = paymentSessionGuid;
        }

        public string GenerateLink()
        {
            var link = new PaymentLinkQuery()
                .Add("price", PaymentLinkQuery.FormatPrice(_price))
                .Add("country", _country)
                .Add("session", _paymentSessionGuid.ToString())
                .AppendTo(_uriProvider.GetUri() + "product/" + _productId);
            _webPaymentAnalyticsSender?.SendPaymentLinkGenerated(_productId, _paymentSessionGuid);
            return link;
        }
    }
}
