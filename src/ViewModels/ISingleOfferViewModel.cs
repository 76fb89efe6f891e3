/*
 * Adds the single offer on display to the shared offer view model members.
 */
using Monetization.Payments;

namespace Monetization.ViewModels
{
    public interface ISingleOfferViewModel : IOfferViewModelBase
    {
        IOffer Offer { get; }
    }
}
