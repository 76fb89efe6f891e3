/*
 * Holds the gold pack purchase form texts, set once in the constructor: header, a king level
 * upgrade top text, two description rows and the PayPal and Fastspring button labels.
 */
using Monetization.Resources;
using Toggling;

namespace Monetization.Services.TextProviders.PackForms
{
    public class GoldPackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public GoldPackFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterGoldPack;
            PurchaseBodyTopText = Resources.Monetization.FVCUpgradeToKingLevel;
            // The fixed value 80 is formatted into the placeholders of the advanced first
            // description row. The mp3, subtitles, advanced remove-branding and mega-everywhere
            // providers each pass the same value separately, so changing it here changes only this
            // form.
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            FastspringButtonText = Resources.Monetization.FastspringButtonText;
        }

        public string PurchaseHeader { get; }

        public string PurchaseBodyTopText { get; }

        public string PurchaseBodyDescriptionText { get; }

        public string PurchaseBodyAdditionalDescriptionText { get; }

        public string PayPalButtonText { get; }

        public string FastspringButtonText { get; }
    }
}
