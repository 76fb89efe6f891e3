/*
 * Produces a web pack sale wizard, and no purchase form source is passed.
 */
namespace Monetization.Wizards
{
    public interface IWebPackSellingWizardFactory
    {
        IWebPackSellingWizard CreateInstance();
    }
}
