/*
 * Produces an Mp3 pack sale wizard, and no purchase form source is passed.
 */
namespace Monetization.Wizards
{
    public interface IMp3PackSellingWizardFactory
    {
        IMp3PackSellingWizard CreateInstance();
    }
}
