/*
 * Returns the whole-number part of a double price as text, and an empty string for any other
 * value.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Monetization.Views.Converters
{
  public class PriceToIntegerPartPriceConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (!(value is double))
        return string.Empty;

      var price = (double)value;

      // Truncation goes toward zero, so 9.99 gives "9" and -3.7 gives "-3". The invariant culture
      // keeps the digits free of local formatting.
      var integerPartOfPrice = Math.Truncate(price);

      return integerPartOfPrice.ToString(CultureInfo.InvariantCulture);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
