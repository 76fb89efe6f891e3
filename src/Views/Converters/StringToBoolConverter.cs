/*
 * Returns true only when the bound value is a non-empty string. Null, an empty string or any other
 * type gives false. Converting back is not supported and throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Monetization.Views.Converters
{
  [ValueConversion(typeof(string), typeof(bool))]
  public class StringToBoolConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null)
      {
        return false;
      }
      
      if (value is string)
      {
        return !string.IsNullOrEmpty((string)value);
      }

      return false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
