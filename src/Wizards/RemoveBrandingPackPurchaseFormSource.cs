/*
 * Names the four remove-branding purchase form sources that the factory takes and Completed passes
 * on.
 */
namespace Monetization.Wizards
{
    public enum RemoveBrandingPackPurchaseFormSource
    {
        FromMenu,
        FromOutputProperties,
        FromPopupNotification,
        FromAfterConversionPopup
    }
}
