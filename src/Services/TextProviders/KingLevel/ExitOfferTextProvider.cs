/*
 * Builds the exit-offer texts once, in the constructor. They are a purchase header picked by the
 * MegaPackEverywhereSplitTest group, an offer header, a subheader in three parts whose middle part
 * carries the sign of the passed currency, five feature lines, a footer header and the PayPal and
 * Fastspring button labels. Every property is get-only, so an instance keeps the texts it was
 * given at construction.
 */
using Monetization.Payments;
using SplitTesting;
using SplitTesting.Tests;
using System.Collections.Generic;

namespace Monetization.Services.TextProviders.KingLevel
{
    public class ExitOfferTextProvider : IExitOfferTextProvider
    {
        public ExitOfferTextProvider(Currency currency)
        {
            // The && short-circuits, so the group is only asked for when the split test was added.
            // If the test is missing, or its group is anything other than Enabled, the gold pack
            // header is used instead.
            if (SplitTests.WasAdded<MegaPackEverywhereSplitTest>()
                && SplitTests.GetSplitTestGroupFor<MegaPackEverywhereSplitTest>() == MegaPackEverywhereSplitTest.Groups.Enabled)
            {
                PurchaseHeader = Resources.Monetization.FVCMegaPackPurchaseHeader;
            }
            else
            {
                PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterGoldPack;
            }
            OfferHeader = Resources.Monetization.ExitOfferHeader;
            OfferSubheaderPart1 = Resources.Monetization.ExitOfferSubheaderPart1;
            // This is the only part that is formatted: the currency sign fills the resource's
            // placeholders. Two providers built with different Currency values differ only in this
            // text.
            OfferSubheaderPart2 = string.Format(Resources.Monetization.ExitOfferSubheaderPart2, currency.ToCurrencySign());
            OfferSubheaderPart3 = Resources.Monetization.ExitOfferSubheaderPart3;
            OfferFeatures = new List<string>
            {
                Resources.Monetization.ExitOfferSubheaderFeature1,
                Resources.Monetization.ExitOfferSubheaderFeature2,
                Resources.Monetization.ExitOfferSubheaderFeature3,
                Resources.Monetization.ExitOfferSubheaderFeature4,
                Resources.Monetization.ExitOfferSubheaderFeature5
            };
            OfferFooterHeader = Resources.Monetization.ExitOfferFooterHeader;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            FastspringButtonText = Resources.Monetization.FastspringButtonText;
        }

        public string PurchaseHeader { get; }

        public string OfferHeader { get; }

        public string OfferSubheaderPart1 { get; }

        public string OfferSubheaderPart2 { get; }

        public string OfferSubheaderPart3 { get; }

        public List<string> OfferFeatures { get; }

        public string OfferFooterHeader { get; }

        public string PayPalButtonText { get; }

        public string FastspringButtonText { get; }
    }
}
