/*
 * Adds the purchase form header and body texts to the inherited payment button labels.
 */
namespace Monetization.Services.TextProviders.PackForms
{
    public interface IPackFormsTextProvider : IPaymentsButtonTextProvider
    {
        string PurchaseHeader { get; }
        string PurchaseBodyTopText { get; }
        string PurchaseBodyDescriptionText { get; }
        string PurchaseBodyAdditionalDescriptionText { get; }
    }
}
