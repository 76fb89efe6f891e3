using System;

namespace Monetization.Payments
{
    /// <summary>
    /// Reports that a web checkout link was built for a payment session.
    /// </summary>
    public interface IWebPaymentAnalyticsSender
    {
        void SendPaymentLinkGenerated(string productId, Guid paymentSessionId);
    }
}
