/*
 * Supplies the purchase form and payment button texts for three packs. Each class reads its
 * strings once, in its constructor, into get-only properties, so later reads return those values
 * unchanged. The SuperSpeed and Web providers differ only in header and top text. The Infinite
 * provider uses its own header, its own top text and an unformatted first description row.
 */
using Monetization.Resources;

namespace Monetization.Services.TextProviders.PackForms
{
    /// <summary>
    /// Texts for the SuperSpeed pack form, with a formatted first description row.
    /// </summary>
    public class SuperSpeedPackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public string PurchaseHeader { get; }
        public string PurchaseBodyTopText { get; }
        public string PurchaseBodyDescriptionText { get; }
        public string PurchaseBodyAdditionalDescriptionText { get; }
        public string PayPalButtonText { get; }
        public string FastspringButtonText { get; }

        public SuperSpeedPackFormsTextProvider()
        {
            PurchaseHeader = Monetization.Resources.Monetization.FVCInstallDravotoVideoConverterSuperSpeedPack;
            PurchaseBodyTopText = Monetization.Resources.Monetization.FVCSuperSpeedPack;
            // 80 is inserted as {0} of the first row; if the resource has no placeholder the
            // number simply does not appear.
            PurchaseBodyDescriptionText = string.Format(Monetization.Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Monetization.Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            // PayPal and FastSpring button texts are shared by all three providers.
            PayPalButtonText = Monetization.Resources.Monetization.PayPalButtonText;
            FastspringButtonText = Monetization.Resources.Monetization.FastspringButtonText;
        }
    }

    /// <summary>
    /// Texts for the Web pack form; apart from the header and top text, it matches the SuperSpeed
    /// provider.
    /// </summary>
    public class WebPackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public string PurchaseHeader { get; }
        public string PurchaseBodyTopText { get; }
        public string PurchaseBodyDescriptionText { get; }
        public string PurchaseBodyAdditionalDescriptionText { get; }
        public string PayPalButtonText { get; }
        public string FastspringButtonText { get; }

        public WebPackFormsTextProvider()
        {
            PurchaseHeader = Monetization.Resources.Monetization.FVCInstallDravotoVideoConverterWebPack;
            PurchaseBodyTopText = Monetization.Resources.Monetization.FVCUnlimitedConversionForInternetVideos;
            // Same first row and value 80 as the SuperSpeed provider.
            PurchaseBodyDescriptionText = string.Format(Monetization.Resources.Monetization.FsAdvancedSubscriptionChoosePlanTextFirstRow, 80);
            PurchaseBodyAdditionalDescriptionText = Monetization.Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Monetization.Resources.Monetization.PayPalButtonText;
            FastspringButtonText = Monetization.Resources.Monetization.FastspringButtonText;
        }
    }

    /// <summary>
    /// Texts for the Infinite pack form, whose resources carry the FAC prefix rather than FVC.
    /// </summary>
    public class InfinitePackFormsTextProvider : IPackFormsTextProvider, IPaymentsButtonTextProvider
    {
        public string PurchaseHeader { get; }
        public string PurchaseBodyTopText { get; }
        public string PurchaseBodyDescriptionText { get; }
        public string PurchaseBodyAdditionalDescriptionText { get; }
        public string PayPalButtonText { get; }
        public string FastspringButtonText { get; }

        public InfinitePackFormsTextProvider()
        {
            PurchaseHeader = Monetization.Resources.Monetization.FACInfinitePackPurchaseHeader;
            PurchaseBodyTopText = Monetization.Resources.Monetization.FACInfinitePackPurchaseBodyTop;
            // Unlike the other two, this first row comes from a different resource and is used
            // without formatting.
            PurchaseBodyDescriptionText = Monetization.Resources.Monetization.ChooseSubscriptionPlanTextFirstRow;
            PurchaseBodyAdditionalDescriptionText = Monetization.Resources.Monetization.ChooseSubscriptionPlanTextSecondRow;
            PayPalButtonText = Monetization.Resources.Monetization.PayPalButtonText;
            FastspringButtonText = Monetization.Resources.Monetization.FastspringButtonText;
        }
    }
}
