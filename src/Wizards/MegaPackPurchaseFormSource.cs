/*
 * Names the three mega pack purchase form sources passed to the mega pack factory and to the
 * manager's mega pack start methods.
 */
namespace Monetization.Wizards
{
    public enum MegaPackPurchaseFormSource
    {
        FromMenu,
        FromAds,
        FromMainWindowButton
    }
}
