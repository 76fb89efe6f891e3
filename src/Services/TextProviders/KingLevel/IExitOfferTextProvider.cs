/*
 * Supplies the exit offer texts. These are a purchase header, an offer header, a subheader in
 * three parts, a feature list, a footer header, and the PayPal and FastSpring button labels.
 */
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.KingLevel
{
    public interface IExitOfferTextProvider
    {
        string PurchaseHeader { get; }

        string OfferHeader { get; }

        string OfferSubheaderPart1 { get; }
        string OfferSubheaderPart2 { get; }
        string OfferSubheaderPart3 { get; }

        List<string> OfferFeatures { get; }

        string OfferFooterHeader { get; }

        string PayPalButtonText { get; }

        string FastspringButtonText { get; }
    }
}
