using Monetization.Services;

namespace Monetization.Payments
{
    /// <summary>
    /// Pays by opening the link of its generator in the in-app payment window.
    /// </summary>
    public class InAppPaymentSystem : IPaymentSystem
    {
        private readonly ILinkGenerator _linkGenerator;
        private readonly IInAppOpener _inAppOpener;

        public InAppPaymentSystem(ILinkGenerator linkGenerator, IInAppOpener inAppOpener)
        {
            _linkGenerator = linkGenerator;
            _inAppOpener = inAppOpener;
        }

        public void Pay(IPaymentInfo paymentInfo)
        {
            _inAppOpener.OpenInApp(_linkGenerator.GenerateLinkFor(paymentInfo), paymentInfo.Offer.Pack, paymentInfo.Offer.Type);
        }
    }
}
