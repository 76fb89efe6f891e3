using System;

namespace Monetization.Payments.DefaultPaymentUriProviders
{
    /// <summary>
    /// The base address a payment link is built on.
    /// </summary>
    public interface IUriProvider
    {
        Uri GetUri();
    }
}
