/*
 * Holds the mp3 pack purchase form texts: mp3 header, mp3 top text, a first description row
 * formatted with the value 80, the shared second row and the PayPal and Fastspring button labels.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackForms
{
    public class Mp3PackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public Mp3PackFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterMp3Pack;
            PurchaseBodyTopText = Resources.Monetization.FVCMp3Pack;
            // Formatting runs once, here in the constructor. The resulting string is kept for the
            // life of the instance, with the same row text as the gold form.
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
