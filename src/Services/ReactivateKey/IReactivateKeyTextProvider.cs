/*
 * Supplies the reactivation button text and the title and body texts for both the success and the
 * failure outcomes.
 */
namespace Monetization.Services.ReactivateKey
{
    public interface IReactivateKeyTextProvider
    {
        string ReactivationButtonText { get; }

        string ReactivationSuccessTitleText { get; }

        string ReactivationSuccessText { get; }

        string ReactivationFailedTitleText { get; }

        string ReactivationFailedText { get; }
    }
}
