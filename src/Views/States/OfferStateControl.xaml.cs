using System.Windows;

namespace Monetization.Views.States
{
    /// <summary>
    /// Interaction logic for OfferStateControl.xaml
    /// </summary>
    public partial class OfferStateControl
    {
        /// <summary>
        /// Base class comes from the XAML-generated partial declaration; owner of the attached
        /// properties below.
        /// </summary>
        public OfferStateControl()
        {
            // Loads markup that may read these attached properties.
            InitializeComponent();
        }

        /// <summary>
        ///     Attached property to store the price title on the element
        /// </summary>
        public static readonly DependencyProperty PriceTitleProperty =
            DependencyProperty.RegisterAttached(
                "PriceTitle", typeof(string),
                typeof(OfferStateControl),
                new PropertyMetadata(string.Empty));

        /// <summary>
        ///     Attached property to store the old price on the element
        /// </summary>
        public static readonly DependencyProperty StrikeoutPriceProperty =
            DependencyProperty.RegisterAttached(
                "StrikeoutPrice", typeof(string),
                typeof(OfferStateControl),
                new PropertyMetadata(null));

        /// <summary>
        ///     Attached property to show or hide some elements on the element
        /// </summary>
        public static readonly DependencyProperty PriceVisibilityProperty =
            DependencyProperty.RegisterAttached(
                "PriceVisibility", typeof(bool),
                typeof(OfferStateControl),
                new PropertyMetadata(false));

        /// <summary>
        ///     Attached property to store the image source on the element
        /// </summary>
        public static readonly DependencyProperty PriceImageProperty =
            DependencyProperty.RegisterAttached(
                "PriceImage", typeof(string),
                typeof(OfferStateControl),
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
            // Accepts any DependencyObject, not only UIElement.
            obj.SetValue(PriceTitleProperty, value);
        }

        /// <summary>
        ///     Gets the old price status from the element
        /// </summary>
        public static string GetStrikeoutPrice(UIElement element)
        {
            // Null when unset, meaning no old price.
            return (string)element.GetValue(StrikeoutPriceProperty);
        }

        /// <summary>
        ///     Sets the old price status on the element
        /// </summary>
        public static void SetStrikeoutPrice(UIElement element, string value)
        {
            // Any string is stored unchecked.
            element.SetValue(StrikeoutPriceProperty, value);
        }

        /// <summary>
        ///     Gets the visibility value from the element
        /// </summary>
        public static bool GetPriceVisibility(UIElement element)
        {
            // False by default.
            return (bool)element.GetValue(PriceVisibilityProperty);
        }

        /// <summary>
        ///     Sets the visibility value on the element
        /// </summary>
        public static void SetPriceVisibility(UIElement element, bool value)
        {
            // Bool value; binding to Visibility needs a converter.
            element.SetValue(PriceVisibilityProperty, value);
        }

        /// <summary>
        ///     Gets the image source from the element
        /// </summary>
        public static string GetPriceImage(UIElement element)
        {
            // Null when unset; the path is not checked here.
            return (string)element.GetValue(PriceImageProperty);
        }

        /// <summary>
        ///     Sets the image source on the element
        /// </summary>
        public static void SetPriceImage(UIElement element, string value)
        {
            // Stores only the source string.
            element.SetValue(PriceImageProperty, value);
        }
    }
}
