using System;

namespace Monetization.Payments
{
    /// <summary>
    /// One payment attempt: the offer and the session id that ties its link and analytics together.
    /// </summary>
    public interface IPaymentInfo
    {
        Guid PaymentSessionId { get; }

        IOffer Offer { get; }
    }
}
