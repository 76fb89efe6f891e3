/*
 * Holds the super sale pack purchase form texts. Only the header and the two button labels are
 * read from resources.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackForms
{
    public class SuperSalePackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public SuperSalePackFormsTextProvider()
        {
            PurchaseHeader = Resources.Monetization.FVCInstallDravotoVideoConverterSuperSalePack;
            // The top text and both description rows are assigned empty strings rather than left
            // null, so callers reading them get string values with no text.
            PurchaseBodyTopText = "";
            PurchaseBodyDescriptionText = "";
            PurchaseBodyAdditionalDescriptionText = "";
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
