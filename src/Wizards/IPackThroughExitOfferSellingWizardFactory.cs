/*
 * Produces an exit-offer pack sale wizard without any purchase form source.
 */
namespace Monetization.Wizards
{
    public interface IPackThroughExitOfferSellingWizardFactory
    {
        IPackThroughExitOfferSellingWizard CreateInstance();
    }
}
