/*
 * Supplies the popup's header and subheader, plus the texts for its two buttons, one with the logo
 * and one without.
 */
namespace Monetization.Services
{
    public interface IPaidFunctionalityAttentionPopupTextProvider
    {
        string Header { get; }

        string Subheader { get; }

        string ActionWithLogoButtonText { get; }

        string ActionWithoutLogoButtonText { get; }
    }
}
