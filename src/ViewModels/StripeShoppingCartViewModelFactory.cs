/*
 * Builds a checkout view model for each payment. The navigator, the payments service and the legal
 * document opener are shared by every view model it makes. The text provider, the offer and the
 * session id come from the payment info. The session id is passed on in its string form, and the
 * country comes from the GeoIpDataGetter singleton.
 */
using Common.Services;
using Common.Tools;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Payments.Stripe;
using Monetization.Services.TextProviders.Stripe;

namespace Monetization.ViewModels
{
  public class StripeShoppingCartViewModelFactory : IStripeShoppingCartViewModelFactory
  {
    private readonly INavigator _navigator;
    private readonly IStripeCheckoutTextProviderFactory _stripeCheckoutTextProviderFactory;
    private readonly StripePayments _stripePayments;
    private readonly StripeLegalDocumentsOpener _stripeLegalDocumentsOpener;

    public StripeShoppingCartViewModelFactory(
      INavigator navigator,
      IStripeCheckoutTextProviderFactory stripeCheckoutTextProviderFactory,
      StripePayments stripePayments,
      StripeLegalDocumentsOpener stripeLegalDocumentsOpener)
    {
      _navigator = navigator;
      _stripeCheckoutTextProviderFactory = stripeCheckoutTextProviderFactory;
      _stripePayments = stripePayments;
      _stripeLegalDocumentsOpener = stripeLegalDocumentsOpener;
    }

    public StripeShoppingCartViewModel CreateViewModel(IPaymentInfo paymentInfo)
    {
      // The text provider is chosen per offer, so different offers can get different checkout
      // wording.
      return new StripeShoppingCartViewModel(_navigator, _stripeLegalDocumentsOpener, _stripePayments,
        _stripeCheckoutTextProviderFactory.GetTextProvider(paymentInfo.Offer), paymentInfo.Offer, paymentInfo.PaymentSessionId.ToString(), GeoIpDataGetter.Instance);
    }
  }
}
