/*
 * Maps each MegaPack purchase form source to the label used in analytics.
 */
using System;

namespace Monetization.Wizards
{
    public static class PurchaseFormSourceExtensions
    {
        public static string ToAnalyticsString(this MegaPackPurchaseFormSource purchaseFormSource)
        {
            switch (purchaseFormSource)
            {
                case MegaPackPurchaseFormSource.FromMenu:
                    return "help_menu";
                case MegaPackPurchaseFormSource.FromAds:
                    return "main_window";
                case MegaPackPurchaseFormSource.FromMainWindowButton:
                    return "new_megapack_button";
                default:
                    // Any value outside the three named cases, such as a cast integer, throws
                    // instead of giving a label.
                    throw new ArgumentOutOfRangeException(nameof(purchaseFormSource), purchaseFormSource, null);
            }
        }
    }
}
