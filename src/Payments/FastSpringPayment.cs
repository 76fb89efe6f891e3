/*
 * Builds a card store checkout link from a product id, price, currency, coupon and referrer. The
 * constructor is private, so callers pick the store through one of the two factory methods. They
 * then set the session with SetPaymentSessionGuid before calling GenerateLink, which adds each
 * value as a query parameter after the store address joined with the product id.
 */
using System;

namespace Monetization.Payments
{
    /// <summary>
    /// A card store checkout: the one-step store takes the buyer straight to payment, the two-step
    /// test store first lets the buyer choose PayPal or card.
    /// </summary>
    public class FastSpringPayment
    {
        private const string OneStepStoreUri = "https://store.videotools.example/instant/";
        private const string TwoStepTestStoreUri = "https://test-store.videotools.example/product/";

        private readonly string _storeUri;
        private readonly string _productId;
        private readonly string _coupon;
        private readonly double _price;
        private readonly string _paymentId;
        private readonly string _currencyCode;
        /// <summary>
        /// Not readonly: it is set after construction and read each time GenerateLink runs, so a
        /// later call carries the newer session.
        /// </summary>
        private Guid _paymentSessionGuid;

        private FastSpringPayment(string storeUri, string productId, string coupon, double price, string paymentId, string currencyCode)
        {
            _storeUri = storeUri;
            _productId = productId;
            _coupon = coupon;
            _price = price;
            _paymentId = paymentId;
            _currencyCode = currencyCode;
        }

        public static FastSpringPayment CreateOneStepPayment(string productId, string coupon, double price, string paymentId, string currencyCode)
        {
            return new FastSpringPayment(OneStepStoreUri, productId, coupon, price, paymentId, currencyCode);
        }

        public static FastSpringPayment CreateTwoStepTestStorePayment(string productId, string coupon, double price, string paymentId, string currencyCode)
        {
            return new FastSpringPayment(TwoStepTestStoreUri, productId, coupon, price, paymentId, currencyCode);
        }

        public void SetPaymentSessionGuid(Guid paymentSessionGuid)
        {
            _paymentSessionGuid = paymentSessionGuid;
        }

        public string GenerateLink()
        {
            // A null coupon or paymentId leaves that parameter out, and a price of 19.9 is sent as
            // 19.90 whatever the user's culture.
            return new PaymentLinkQuery()
                .Add("price", PaymentLinkQuery.FormatPrice(_price))
                .Add("currency", _currencyCode)
                .Add("coupon", _coupon)
                .Add("referrer", _paymentId)
                .Add("session", _paymentSessionGuid.ToString())
                .AppendTo(_storeUri + _productId);
        }
    }
}
