/*
 * Produces a remove-branding pack sale wizard for the given purchase form source.
 */
namespace Monetization.Wizards
{
    public interface IRemoveBrandingPackSellingWizardFactory
    {
        IRemoveBrandingPackSellingWizard CreateInstance(RemoveBrandingPackPurchaseFormSource purchaseFormSource);
    }
}
