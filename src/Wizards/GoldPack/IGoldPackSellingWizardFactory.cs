/*
 * Produces a gold pack sale wizard for the given purchase form source.
 */
namespace Monetization.Wizards.GoldPack
{
    public interface IGoldPackSellingWizardFactory
    {
        IGoldPackSellingWizard CreateInstance(GoldPackPurchaseFormSource purchaseFormSource);
    }
}
