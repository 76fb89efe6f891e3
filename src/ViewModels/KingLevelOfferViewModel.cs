using System.Collections.Generic;
using Monetization.Payments;
using Monetization.Services.TextProviders.KingLevel;

namespace Monetization.ViewModels
{
    /// <summary>
    /// The king level offer: one offer with its header, subheader and features, and two payment
    /// buttons. The texts take the names of ExitOfferViewModel's, which the ExitOffer template binds.
    /// </summary>
    public class KingLevelOfferViewModel : SingleOfferViewModelBase, ISingleOfferViewModel
    {
        public KingLevelOfferViewModel(IOffer offer, IKingLevelFormTextProvider textProvider)
            : base(offer, textProvider.PayPalButtonText, textProvider.FastspringButtonText)
        {
            OfferHeader = textProvider.KingPackHeader;
            OfferSubheaderPart1 = textProvider.KingPackSubheaderPart1;
            OfferSubheaderPart2 = textProvider.KingPackSubheaderPart2;
            OfferSubheaderPart3 = textProvider.KingPackSubheaderPart3;
            OfferFeatures = textProvider.KingPackFeatures;
        }

        public string OfferHeader { get; }

        public string OfferSubheaderPart1 { get; }

        public string OfferSubheaderPart2 { get; }

        public string OfferSubheaderPart3 { get; }

        public List<string> OfferFeatures { get; }
    }
}
