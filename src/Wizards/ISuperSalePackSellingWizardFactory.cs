/*
 * Produces either the regular super sale wizard or its one-click checkout variant, and neither
 * method takes a source.
 */
namespace Monetization.Wizards
{
    public interface ISuperSalePackSellingWizardFactory
    {
        ISuperSalePackSellingWizard CreateInstance();
        IOneClickToCheckoutSellingWizard CreateOneClickToCheckoutInstance();
    }
}
