/*
 * Holds the remove-branding purchase form texts for the advanced subscription variant. The header,
 * top text, second row and button labels match RemoveBrandingPackFormsTextProvider.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackForms
{
    public class RemoveBrandingAdvancedSubscriptionFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public string PayPalButtonText { get; }
        public string FastspringButtonText { get; }
        public string PurchaseHeader { get; }

        public string PurchaseBodyTopText { get; }

        public string PurchaseBodyDescriptionText { get; }

        public string PurchaseBodyAdditionalDescriptionText { get; }

        public RemoveBrandingAdvancedSubscriptionFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterRemoveBrandingPack;
            PurchaseBodyTopText = Resources.Monetization.FVCRemoveBrandingPack;
            // This formatted row from the FsAdvancedSubscription resource, filled with 80, is the
            // only difference from RemoveBrandingPackFormsTextProvider, which uses the plain first
            // row.
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            FastspringButtonText = Resources.Monetization.FastspringButtonText;
        }
    }
}
