/*
 * Returns only the fractional digits of a double price for display. Whole prices and values that
 * are not doubles give an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Monetization.Views.Converters
{
  public class PriceToFractionalPartPriceConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (!(value is double))
        return string.Empty;

      var price = (double) value;

      var integerPartOfPrice = Math.Truncate(price);
      var fractionalPartOfPrice = price - integerPartOfPrice;

      // For 9.99 the fractional part is about 0.99, and ".##" with the invariant culture gives
      // ".99": a leading dot and at most two digits. A price of 9.5 gives ".5".
      return fractionalPartOfPrice == 0 
        ? string.Empty 
        : fractionalPartOfPrice.ToString(".##", CultureInfo.InvariantCulture);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
