using System;
using Common.Tools.Web;

namespace Monetization.Payments
{
    /// <summary>
    /// Pays by opening the link of its generator in the browser.
    /// </summary>
    public class BrowserPaymentSystem : IPaymentSystem
    {
        private readonly ILinkGenerator _linkGenerator;
        private readonly IUrlOpener _urlOpener;

        public BrowserPaymentSystem(ILinkGenerator linkGenerator, IUrlOpener urlOpener)
        {
            _linkGenerator = linkGenerator;
            _urlOpener = urlOpener;
        }

        public void Pay(IPaymentInfo paymentInfo)
        {
            _urlOpener.OpenUrl(new Uri(_linkGenerator.GenerateLinkFor(paymentInfo)));
        }
    }
}
