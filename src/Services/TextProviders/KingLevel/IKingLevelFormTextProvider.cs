/*
 * Supplies the form texts: a purchase header, the payment button labels, and a pack header,
 * three-part subheader and feature list. It is close to IExitOfferTextProvider, which also has a
 * footer header.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.KingLevel
{
    public interface IKingLevelFormTextProvider
    {
        string PurchaseHeader { get; }

        string PayPalButtonText { get; }
        string FastspringButtonText { get; }

        string KingPackHeader { get; }
        string KingPackSubheaderPart1 { get; }
        string KingPackSubheaderPart2 { get; }
        string KingPackSubheaderPart3 { get; }
        List<string> KingPackFeatures { get; }
    }
}
