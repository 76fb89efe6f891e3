/*
 * Holds mega pack purchase form texts: the mega header, the FVC king level upgrade top text, a
 * first description row formatted with 80, the shared second row and the two payment button
 * labels. The properties are declared above the constructor that fills them.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackForms
{
    /// <summary>
    /// Text provider for mega pack new design form.
    /// </summary>
    public class MegaPackEverywhereNewDesignFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public string PurchaseHeader { get; }

        public string PurchaseBodyTopText { get; }

        public string PurchaseBodyDescriptionText { get; }

        public string PurchaseBodyAdditionalDescriptionText { get; }

        public string PayPalButtonText { get; }

        public string FastspringButtonText { get; }

        public MegaPackEverywhereNewDesignFormsTextProvider()
        {
            // Only this header differs from GoldPackFormsTextProvider. The top text, the
            // description rows with the value 80 and the button labels come from the same
            // resources.
            PurchaseHeader = Resources.Monetization.FVCMegaPackPurchaseHeader;
            PurchaseBodyTopText = Resources.Monetization.FVCUpgradeToKingLevel;
            PurchaseBodyDescriptionText = string.Format(Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            FastspringButtonText = Resources.Monetization.FastspringButtonText;
        }
    }
}
