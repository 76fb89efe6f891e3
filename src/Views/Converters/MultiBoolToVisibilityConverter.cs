/*
 * Combines several bound bools into one visibility for a multi-binding. The converter parameter is
 * read as plain text and chooses OR or AND, an optional invert, and whether a false result shows
 * as Hidden or Collapsed. The converter is one-way, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Monetization.Views.Converters
{
  [ValueConversion(typeof(Boolean), typeof(Visibility))]
  public class MultiBoolToVisibilityConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      if (values.Length == 0)
      {
        return DependencyProperty.UnsetValue;
      }

      var stringParameter = parameter as string;
      if (string.IsNullOrEmpty(stringParameter))
      {
        return DependencyProperty.UnsetValue;
      }
      
      bool result;
      Action<bool> apply;

      // Words are matched as substrings, and OR is tested first, so a parameter that holds both
      // words is treated as OR. With invert, OR starts true and stays true only if every value is
      // false. AND with invert starts false and becomes true once any value is false.
      if (stringParameter.Contains("or") || stringParameter.Contains("Or"))
      {
        bool isInvert = stringParameter.Contains("invert") || stringParameter.Contains("Invert");
        result = isInvert;
        if (!isInvert)
        {
          apply = val => { result = val || result; };
        }
        else
        {
          apply = val => { result = !val && result; };
        }
      }
      else if (stringParameter.Contains("and") || stringParameter.Contains("And"))
      {
        bool isInvert = stringParameter.Contains("invert") || stringParameter.Contains("Invert");
        result = !isInvert;
        if (!isInvert)
        {
          apply = val => { result = val && result; };
        }
        else
        {
          apply = val => { result = !val || result; };
        }
      }
      else
      {
        // Unknown set type
        return DependencyProperty.UnsetValue;
      }

      // An unset value counts as false, and any other value that is not a bool throws. For
      // example, the values true and false with "And" give false, which collapses the element.
      // With "AndInvert" the false value makes the result true, which gives Visible.
      foreach (var value in values)
      {
        if (value == DependencyProperty.UnsetValue)
        {
          apply(false);
        }
        else if (!(value is Boolean))
        {
          throw new ArgumentException("All argument values must be 'bool'");
        }
        else
        {
          apply((bool)value);
        }
      }

      if (result)
      {
        return Visibility.Visible;
      }

      // A false result is Hidden only when the parameter asks for it; otherwise it collapses.
      if (stringParameter.Contains("hidden") || stringParameter.Contains("Hidden"))
      {
        return Visibility.Hidden;
      }
      if (stringParameter.Contains("collapsed") || stringParameter.Contains("Collapsed"))
      {
        return Visibility.Collapsed;
      }

      return Visibility.Collapsed;
    }

    public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
