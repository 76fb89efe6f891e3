/*
 * Produces a mega pack sale wizard for the given MegaPackPurchaseFormSource.
 */
namespace Monetization.Wizards
{
    public interface IMegaPackSellingWizardFactory
    {
        IMegaPackSellingWizard CreateInstance(MegaPackPurchaseFormSource purchaseFormSource);
    }
}
