/*
 * One-way WPF converter that turns a Currency value into its sign text for display bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Monetization.Payments;

namespace Monetization.DataConverters
{
    [ValueConversion(typeof(Currency), typeof(string))]
    public class CurrencyToCurrencySignConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any non-Currency value falls back to the USD sign instead of failing.
            return value is Currency
                ? ((Currency) value).ToCurrencySign()
                : Currency.Usd.ToCurrencySign();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
