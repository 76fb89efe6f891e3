// Stand-in for the payment link server that ServerSuppliedPayPalPayment asks for a PayPal link.
// Hand it to the HttpClient that PayPalLinkGenerator takes: it answers each request with a PayPal
// checkout link built from the request's own values, and never reaches the network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs
{
    /// <summary>
    /// Builds a PayPal buy-now link, or a subscription link with a trial period when the request
    /// carries one, from the product, price, currency, culture, discount and session it is asked for.
    /// </summary>
    public class PayPalLinkServerHandler : HttpMessageHandler
    {
        private const string PayPalCheckoutUri = "https://www.paypal.com/cgi-bin/webscr";

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var query = request.RequestUri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => p[0], p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : string.Empty);
            string product;
            if (!query.TryGetValue("product", out product) || !query.ContainsKey("price"))
            {
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.BadRequest));
            }

            var link = new List<string>();
            if (query.ContainsKey("trial_price"))
            {
                link.Add("cmd=_xclick-subscriptions");
                link.Add("a1=" + query["trial_price"]);
                link.Add("p1=" + query["trial_length"]);
                link.Add("t1=" + query["trial_unit"]);
                link.Add("a3=" + query["renewal_price"]);
                link.Add("p3=1");
                link.Add("t3=" + query["trial_unit"]);
                link.Add("src=1");
            }
            else
            {
                link.Add("cmd=_xclick");
                link.Add("amount=" + query["price"]);
            }
            link.Add("item_number=" + product);
            link.Add("currency_code=" + Get(query, "currency"));
            link.Add("lc=" + Get(query, "culture"));
            link.Add("custom=" + Get(query, "session"));
            if (query.ContainsKey("discount"))
            {
                link.Add("discount_amount=" + query["discount"]);
            }
            var body = PayPalCheckoutUri + "?" + string.Join("&", link.Select(Escape));
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body) });
        }

        private static string Get(IDictionary<string, string> query, string name)
        {
            string value;
            return query.TryGetValue(name, out value) ? value : string.Empty;
        }

        private static string Escape(string pair)
        {
            var parts = pair.Split(new[] { '=' }, 2);
            return parts[0] + "=" + Uri.EscapeDataString(parts[1]);
        }
    }
}
