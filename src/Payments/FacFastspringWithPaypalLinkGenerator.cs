/*
 * Produces a payment link the same way as the one-step FastSpring generator, but through
 * CreateTwoStepTestStorePayment and with product ids ending in "ppt". Only the two audio converter
 * Infinite Pack products are mapped: Unknown throws InvalidOperationException and every other
 * product throws ArgumentOutOfRangeException, so no link is built for them.
 */
using System;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;

namespace Monetization.Payments
{
    public class FacFastspringWithPaypalLinkGenerator : ILinkGenerator
    {
        public string GenerateLinkFor(IPaymentInfo paymentInfo)
        {
            var fastSpringPayment = FastSpringPayment.CreateTwoStepTestStorePayment(
                GetProductId(paymentInfo.Offer.Product),
                null, paymentInfo.Offer.Price, paymentInfo.PaymentSessionId.ToString(),
                paymentInfo.Offer.Currency.ToCurrencyCode());
            // As in the one-step generator, the guid is set after the payment is created and
            // before GenerateLink is called.
            fastSpringPayment.SetPaymentSessionGuid(paymentInfo.PaymentSessionId);
            return fastSpringPayment.GenerateLink();
        }

        private static string GetProductId(Products product)
        {
            switch (product)
            {
                case Products.DravotoAudioConverterInfinitePackUnlimited:
                    return "dravotoaudioconverterinfinitepackunlimitedppt";
                case Products.DravotoAudioConverterInfinitePack1Year:
                    return "dravotoaudioconverterinfinitepack1yearppt";
                case Products.Unknown:
                    throw new InvalidOperationException("Unknown product");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
