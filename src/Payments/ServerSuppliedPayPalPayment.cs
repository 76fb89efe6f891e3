/*
 * Asks a payment link server for a PayPal checkout link and falls back to a fixed address when
 * that fails. The constructor stores the offer's details, and SetPaymentSessionGuid ties the
 * request to a session. GenerateLink builds a query from these, sends it to the production or the
 * staging server depending on the environment, and blocks until the answer arrives. The answer is
 * used only if, once trimmed, it parses as an absolute URI.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Analytics;
using Common.Tools;
using Monetization.Payments.DefaultPaymentUriProviders;

namespace Monetization.Payments
{
    /// <summary>
    /// A PayPal checkout whose link the payment link server builds from the product, price,
    /// currency, trial model and discount. When the server can't be reached or answers with no
    /// link, the default URI provider's link is used.
    /// </summary>
    public class ServerSuppliedPayPalPayment
    {
        private const string ProductionLinkServerUri = "https://payments.videotools.example/paypal/link";
        private const string StagingLinkServerUri = "https://staging-payments.videotools.example/paypal/link";

        private readonly string _productId;
        private readonly double _price;
        private readonly string _culture;
        private readonly string _itemName;
        private readonly IEnvironmentProvider _environmentProvider;
        private readonly HttpClient _httpClient;
        private readonly string _currencyCode;
        private readonly IUriProvider _defaultUriProvider;
        private readonly PayPalAdvancedSubscriptionModel _subscription;
        private readonly double _discount;
        /// <summary>
        /// Set after construction and read on each GenerateLink call, so it must be set before the
        /// link is built.
        /// </summary>
        private Guid _paymentSessionGuid;

        public ServerSuppliedPayPalPayment(string productId, double price, string culture, string itemName,
            IEnvironmentProvider environmentProvider, IAnalytics analytics, HttpClient httpClient, string currencyCode,
            IUriProvider defaultUriProvider, PayPalAdvancedSubscriptionModel subscription, double discount)
        {
            _productId = productId;
            _price = price;
            _culture = culture;
            _itemName = itemName;
            _environmentProvider = environmentProvider;
            _httpClient = httpClient;
            _currencyCode = currencyCode;
            _defaultUriProvider = defaultUriProvider;
            _subscription = subscription;
            _discount = discount;
        }

        public void SetPaymentSessionGuid(Guid paymentSessionGuid)
        {
            _paymentSessionGuid = paymentSessionGuid;
        }

        public string GenerateLink()
        {
            var query = new PaymentLinkQuery()
                .Add("product", _productId)
                .Add("price", PaymentLinkQuery.FormatPrice(_price))
                .Add("currency", _currencyCode)
                .Add("culture", _culture)
                .Add("item_name", _itemName)
                .Add("session", _paymentSessionGuid.ToString());
            // A zero or negative discount sends no discount parameter at all, rather than
            // discount=0.00.
            if (_discount > 0)
            {
                query.Add("discount", PaymentLinkQuery.FormatPrice(_discount));
            }
            // Without a trial model the server gets only the plain price. With one, e.g. 1.00 for
            // 1 "M" renewing at 9.99, four more parameters describe the trial.
            if (_subscription != null)
            {
                query.Add("trial_price", PaymentLinkQuery.FormatPrice(_subscription.FirstPaymentPrice))
                    .Add("trial_length", _subscription.FirstPeriodLength.ToString())
                    .Add("trial_unit", _subscription.FirstPeriodTimeUnit)
                    .Add("renewal_price", PaymentLinkQuery.FormatPrice(_subscription.AfterPaymentPrice));
            }
            // Any environment other than production, including test, goes to the staging server.
            var serverUri = _environmentProvider.GetEnvironment() == ApplicationEnvironment.Production
                ? ProductionLinkServerUri
                : StagingLinkServerUri;

            // Result blocks the caller for the whole request. A network or HTTP failure surfaces
            // wrapped in an AggregateException and falls through to the default link.
            try
            {
                // Run off the caller's context, so a UI thread waiting here can't deadlock.
                var link = Task.Run(() => _httpClient.GetStringAsync(query.AppendTo(serverUri))).Result?.Trim();
                Uri linkUri;
                // A null, empty or relative answer fails TryCreate, so it reaches the default link
                // just as an error does.
                if (Uri.TryCreate(link, UriKind.Absolute, out linkUri))
                {
                    return linkUri.AbsoluteUri;
                }
            }
            catch (AggregateException)
            {
            }
            // The fallback carries none of the query parameters, not even the session.
            return _defaultUriProvider.GetUri().AbsoluteUri;
        }
    }
}
