/*
 * Holds the new-design mega pack purchase form texts: the mega header, its own top body text, the
 * two shared description rows and the two payment button labels, all set once in the constructor.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackForms
{
    /// <summary>
    /// Text provider for mega pack new design form.
    /// </summary>
    public class MegaPackNewDesignFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public string PurchaseHeader { get; }

        public string PurchaseBodyTopText { get; }

        public string PurchaseBodyDescriptionText { get; }

        public string PurchaseBodyAdditionalDescriptionText { get; }

        public string PayPalButtonText { get; }

        public string FastspringButtonText { get; }

        public MegaPackNewDesignFormsTextProvider()
        {
            // Shares this header with MegaPackEverywhereNewDesignFormsTextProvider. Unlike that
            // provider, it takes a dedicated top text and uses the first description row without
            // formatting.
            PurchaseHeader = Resources.Monetization.FVCMegaPackPurchaseHeader;
            PurchaseBodyTopText = Resources.Monetization.FVCMegaPackNewDesignPurchaseBodyTop;
            PurchaseBodyDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
            PurchaseBodyAdditionalDescriptionText = Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Resources.Monetization.PayPalButtonText;
            FastspringButtonText = Resources.Monetization.FastspringButtonText;
        }
    }
}
