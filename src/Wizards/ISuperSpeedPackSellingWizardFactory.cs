/*
 * Produces a super speed sale wizard or a one-click checkout wizard, which has the same
 * IOneClickToCheckoutSellingWizard type as the super sale factory's.
 */
namespace Monetization.Wizards
{
    public interface ISuperSpeedPackSellingWizardFactory
    {
        ISuperSpeedPackSellingWizard CreateInstance();
        IOneClickToCheckoutSellingWizard CreateOneClickToCheckoutInstance();
    }
}
