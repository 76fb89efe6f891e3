/*
 * Produces a subtitles pack sale wizard for the given purchase form source.
 */
namespace Monetization.Wizards
{
    public interface ISubtitlesPackSellingWizardFactory
    {
        ISubtitlesPackSellingWizard CreateInstance(SubtitlesPackPurchaseFormSource purchaseFormSource);
    }
}
