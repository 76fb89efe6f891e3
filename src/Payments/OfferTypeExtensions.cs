/*
 * Classifies offer types for the payment flow and analytics. IsSubscription picks the four
 * recurring periods, and ToAnalyticsString folds the types into period names. Aliases share
 * values, so WeeklySubscription, MonthlySubscription, MonthlyFree and HalfYearSubscription match
 * the same cases as their Subscription names.
 */
namespace Monetization.Payments
{
    /// <summary>
    /// Subscription test and analytics names of the offer types.
    /// </summary>
    public static class OfferTypeExtensions
    {
        public static bool IsSubscription(this OfferType offerType)
        {
            switch (offerType)
            {
                case OfferType.Subscription1Week:
                case OfferType.Subscription1Month:
                case OfferType.Subscription6Months:
                case OfferType.AnnualSubscription:
                    return true;
                default:
                    // Year, OneYear and Yearly are not subscriptions here, though
                    // AnnualSubscription is.
                    return false;
            }
        }

        public static string ToAnalyticsString(this OfferType offerType)
        {
            switch (offerType)
            {
                case OfferType.Subscription1Week:
                    return "1_week";
                case OfferType.Subscription1Month:
                    return "1_month";
                case OfferType.Subscription6Months:
                    return "6_months";
                case OfferType.AnnualSubscription:
                case OfferType.Year:
                case OfferType.OneYearUpgrade:
                case OfferType.AnnualProduct:
                    return "1_year";
                case OfferType.New:
                case OfferType.Lifetime:
                case OfferType.LifetimeUpgrade:
                case OfferType.Unlimited:
                    return "lifetime";
                case OfferType.Discounted:
                    return "discounted";
                // Only Ssp and values outside the named members reach this case, so an unknown
                // value reports as ssp.
                default:
                    return "ssp";
            }
        }
    }
}
