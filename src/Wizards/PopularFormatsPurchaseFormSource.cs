/*
 * Names the three popular formats purchase form sources carried by the manager's
 * PopularFormatsSellingWizardCompleted event.
 */
namespace Monetization.Wizards
{
    public enum PopularFormatsPurchaseFormSource
    {
        FromAvi,
        FromMp4,
        FromDvd
    }
}
