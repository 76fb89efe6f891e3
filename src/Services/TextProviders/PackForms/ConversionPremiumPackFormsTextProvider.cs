/*
 * Holds the conversion premium pack purchase form texts: header, top body text, two description
 * rows and the PayPal and Fastspring button labels. One property set serves both implemented
 * interfaces. All are read once in the constructor.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackForms
{
    public class ConversionPremiumPackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public ConversionPremiumPackFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVDInstallDravotoVideoDownloaderPremiumPack;
            PurchaseBodyTopText = Resources.Monetization.FVDConvertToMp3AndAvi;
            // The first description row is used as is. It is not passed through string.Format as
            // in the gold, mp3, subtitles, advanced remove-branding and mega-everywhere form
            // providers.
            PurchaseBodyDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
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
