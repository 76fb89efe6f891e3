/*
 * Tells whether the attention popup opens at its default location or at a custom one.
 */
namespace Monetization.ViewModels
{
    public enum PaidFunctionalityAttentionPopupStartupLocation
    {
        Default,
        Custom
    }
}
