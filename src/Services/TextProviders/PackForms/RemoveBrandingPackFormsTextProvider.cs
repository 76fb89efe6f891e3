/*
 * Holds the remove-branding pack purchase form texts: header, top text, the two shared description
 * rows without formatting and the PayPal and Fastspring button labels, set once in the
 * constructor.
 */
using Monetization.Resources;
using Toggling;

namespace Monetization.Services.TextProviders.PackForms
{
    public class RemoveBrandingPackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public RemoveBrandingPackFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterRemoveBrandingPack;
            PurchaseBodyTopText = Resources.Monetization.FVCRemoveBrandingPack;
            // Plain first row. RemoveBrandingAdvancedSubscriptionFormsTextProvider swaps in the
            // formatted advanced row and keeps every other text.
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
