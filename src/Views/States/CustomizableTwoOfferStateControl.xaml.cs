using System.Windows;

namespace Monetization.Views.States
{
    /// <summary>
    /// Interaction logic for CustomizableTwoOfferStateControl.xaml
    /// </summary>
    public partial class CustomizableTwoOfferStateControl
    {
        /// <summary>
        /// Base class comes from the XAML-generated partial declaration.
        /// </summary>
        public CustomizableTwoOfferStateControl()
        {
            // Loads markup that may read the attached properties below.
            InitializeComponent();
        }

        /// <summary>
        ///     Attached property to store the price title on the element
        /// </summary>
        public static readonly DependencyProperty PriceTitleProperty =
            DependencyProperty.RegisterAttached(
                "PriceTitle", typeof(string),
                typeof(CustomizableTwoOfferStateControl),
                new PropertyMetadata(string.Empty));

        /// <summary>
        ///     Attached property to store the old price on the element
        /// </summary>
        public static readonly DependencyProperty StrikeoutPriceProperty =
            DependencyProperty.RegisterAttached(
                "StrikeoutPrice", typeof(string),
                typeof(CustomizableTwoOfferStateControl),
                new PropertyMetadata(null));

        /// <summary>
        ///     Attached property to show or hide some elements on the element
        /// </summary>
        public static readonly DependencyProperty PriceVisibilityProperty =
            DependencyProperty.RegisterAttached(
                "PriceVisibility", typeof(bool),
                typeof(CustomizableTwoOfferStateControl),
                new PropertyMetadata(false));

        /// <summary>
        ///     Attached property to store the image source on the element
        /// </summary>
        public static readonly DependencyProperty PriceImageProperty =
            DependencyProperty.RegisterAttached(
                "PriceImage", typeof(string),
                typeof(CustomizableTwoOfferStateControl),
                new PropertyMetadata(null));

        /// <summary>
        ///     Gets the price title from the element
        /// </summary>
        public static string GetPriceTitle(DependencyObject obj)
        {
            // Unset elements yield the empty-string default rather than null.
            return (string)obj.GetValue(PriceTitleProperty);
        }

        /// <summary>
        ///     Sets the price title on the element
        /// </summary>
        public static void SetPriceTitle(
            DependencyObject obj,
            string value)
        {
            // Accepts any DependencyObject, while the other setters require a UIElement.
            obj.SetValue(PriceTitleProperty, value);
        }

        /// <summary>
        ///     Gets the old price status from the element
        /// </summary>
        public static string GetStrikeoutPrice(UIElement element)
        {
            // Null when unset, meaning no old price is given.
            return (string)element.GetValue(StrikeoutPriceProperty);
        }

        /// <summary>
        ///     Sets the old price status on the element
        /// </summary>
        public static void SetStrikeoutPrice(UIElement element, string value)
        {
            // Stored unchecked; the text is shown as is by the markup that binds it.
            element.SetValue(StrikeoutPriceProperty, value);
        }

        /// <summary>
        ///     Gets the visibility value from the element
        /// </summary>
        public static bool GetPriceVisibility(UIElement element)
        {
            // False by default until set on the element.
            return (bool)element.GetValue(PriceVisibilityProperty);
        }

        /// <summary>
        ///     Sets the visibility value on the element
        /// </summary>
        public static void SetPriceVisibility(UIElement element, bool value)
        {
            // A bool, so binding to Visibility needs a converter in markup.
            element.SetValue(PriceVisibilityProperty, value);
        }

        /// <summary>
        ///     Gets the image source from the element
        /// </summary>
        public static string GetPriceImage(UIElement element)
        {
            // Null when unset; the path is not checked to exist.
            return (string)element.GetValue(PriceImageProperty);
        }

        /// <summary>
        ///     Sets the image source on the element
        /// </summary>
        public static void SetPriceImage(UIElement element, string value)
        {
            // Stores only the source string; image loading happens in the binding.
            element.SetValue(PriceImageProperty, value);
        }
    }
}
