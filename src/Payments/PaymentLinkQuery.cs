using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Monetization.Payments
{
    /// <summary>
    /// Builds the query part of a payment link: names and escaped values, prices with a dot and two
    /// decimals in every culture. Parameters with a null value are left out.
    /// </summary>
    internal class PaymentLinkQuery
    {
        private readonly List<KeyValuePair<string, string>> _parameters = new List<KeyValuePair<string, string>>();

        public static string FormatPrice(double price)
        {
            return price.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public PaymentLinkQuery Add(string name, string value)
        {
            if (value != null)
            {
                _parameters.Add(new KeyValuePair<string, string>(name, value));
            }
            return this;
        }

        public string AppendTo(string baseUri)
        {
            var query = string.Join("&", _parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)));
            return baseUri + (baseUri.Contains("?") ? "&" : "?") + query;
        }
    }
}
