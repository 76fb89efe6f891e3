/*
 * Produces a FastSpring one-step payment link for the two audio converter Infinite Pack products.
 * The offer's product is mapped to a store product id. A payment is created from that id with the
 * offer's price, its currency code and the session id as a string. The session guid is then set on
 * the payment before the link is generated. Any other product throws instead of producing a link.
 */
using System;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;

namespace Monetization.Payments
{
    public class FacFastSpringLinkGenerator : ILinkGenerator
    {
        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            var fastSpringPayment = FastSpringPayment.CreateOneStepPayment(GetProductId(paymentInfo.Offer.Product),
                null, paymentInfo.Offer.Price, paymentInfo.PaymentSessionId.ToString(),
                paymentInfo.Offer.Currency.ToCurrencyCode());
            fastSpringPayment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);
            return fastSpringPayment.GenerateLink();
        }

        private static string GetProductId(Products product)
        {
            switch (product)
            {
                case Products.DravotoAudioConverterInfinitePackUnlimited:
                    return "dravotoaudioconverterinfinitepackunlimited";
                case Products.DravotoAudioConverterInfinitePack1Year:
                    return "dravotoaudioconverterinfinitepack1year";
                case Products.Unknown:
                    throw new InvalidOperationException("Unknown product");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
