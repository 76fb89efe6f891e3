using System.Collections.Generic;
using Monetization.Payments;
using Monetization.Services.TextProviders.KingLevel;

namespace Monetization.ViewModels
{
    /// <summary>
    /// The king level offer: one offer with its header, subheader and features, and two payment
    /// buttons.
    /// </summary>
    public class KingLevelOfferViewModel : SingleOfferViewModelBase, ISingleOfferViewModel
    {
        public KingLevelOfferViewModel(IOffer offer, IKingLevelFormTextProvider textProvider)
            : base(offer, textProvider.PayPalButtonText, textProvider.FastspringButtonText)
        {
            KingPackHeader = textProvider.KingPackHeader;
            KingPackSubheaderPart1 = textProvider.KingPackSubheaderPart1;
            KingPackSubheaderPart2 = textProvider.KingPackSubheaderPart2;
            KingPackSubheaderPart3 = textProvider.KingPackSubheaderPart3;
            KingPackFeatures = textProvider.KingPackFeatures;
        }

        public string KingPackHeader { get; }

        public string KingPackSubheaderPart1 { get; }

        public string KingPackSubheaderPart2 { get; }

        public string KingPackSubheaderPart3 { get; }

        public List<string> KingPackFeatures { get; }
    }
}
