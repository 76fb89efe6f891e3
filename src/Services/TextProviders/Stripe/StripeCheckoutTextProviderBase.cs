/*
 * Serves as the base for Stripe checkout texts. Popup messages are copied from resources once per
 * instance, at construction, while each subclass supplies the title, description and footer.
 */
namespace Monetization.Services.TextProviders.Stripe
{
	using Resources;

	public abstract class StripeCheckoutTextProviderBase : IStripeCheckoutTextProvider
	{
		public string ErrorPopupText { get; } = Monetization.StripeCheckoutFailMessageBox;
		public string SuccessPopupText { get; } = Monetization.StripeCheckoutSuccessMessageBox;
		public string LoadingPopupText { get; } = Monetization.StripeCheckoutLoadingMessageBox;
		public abstract string Title { get; }
		public abstract string Description { get; }
		public abstract string CheckoutFooter { get; }
	}
}
