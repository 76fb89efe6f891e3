/*
 * Supplies the PayPal and FastSpring button labels; IPackFormsTextProvider inherits it.
 */
namespace Monetization.Services.TextProviders
{
    public interface IPaymentsButtonTextProvider
    {
        string PayPalButtonText { get; }
        string FastspringButtonText { get; }
    }
}
