using Monetization.Payments;

namespace Monetization.Services
{
    /// <summary>
    /// Opens a payment link in the in-app payment window.
    /// </summary>
    public interface IInAppOpener
    {
        void OpenInApp(string paymentLink, PackType packType, OfferType offerType);
    }
}
