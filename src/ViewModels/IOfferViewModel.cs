/*
 * Adds a set of offers, the selected OfferType and a pack feature list with a visibility flag to
 * the shared offer view model members.
 */
using System.Collections.Generic;
using Monetization.Payments;

namespace Monetization.ViewModels
{
    public interface IOfferViewModel : IOfferViewModelBase
    {
        IEnumerable<IOffer> Offers { get; }

        OfferType SelectedOfferType { get; set; }
        bool IsPackFeaturesVisible { get; }
        List<string> PackFeatures { get; }
    }
}
