using System.Windows;

namespace Monetization.Views.States
{
    /// <summary>
    /// Interaction logic for OfferStateControlMegaPackEverywhere.xaml
    /// </summary>
    public partial class OfferStateControlMegaPackEverywhere
    {
        /// <summary>
        /// Takes its base class from the partial declaration generated from the XAML, which is why
        /// none is named here.
        /// </summary>
        public OfferStateControlMegaPackEverywhere()
        {
            // Loads the markup, whose price buttons may read the attached properties declared
            // below.
            InitializeComponent();
        }

        /// <summary>
        ///     Attached property to store the price title on the element
        /// </summary>
        public static readonly DependencyProperty PriceTitleProperty =
            DependencyProperty.RegisterAttached(
                "PriceTitle", typeof(string),
                typeof(OfferStateControlMegaPackEverywhere),
                new PropertyMetadata(string.Empty));

        /// <summary>
        ///     Attached property to store the old price on the element
        /// </summary>
        public static readonly DependencyProperty StrikeoutPriceProperty =
            DependencyProperty.RegisterAttached(
                "StrikeoutPrice", typeof(string),
                typeof(OfferStateControlMegaPackEverywhere),
                new PropertyMetadata(null));

        /// <summary>
        ///     Attached property to show or hide some elements on the element
        /// </summary>
        public static readonly DependencyProperty PriceVisibilityProperty =
            DependencyProperty.RegisterAttached(
                "PriceVisibility", typeof(bool),
                typeof(OfferStateControlMegaPackEverywhere),
                new PropertyMetadata(false));

        /// <summary>
        ///     Attached property to store the image source on the element
        /// </summary>
        public static readonly DependencyProperty PriceImageProperty =
            DependencyProperty.RegisterAttached(
                "PriceImage", typeof(string),
                typeof(OfferStateControlMegaPackEverywhere),
                new PropertyMetadata(null));

        /// <summary>
        ///     Gets the price title from the element
        /// </summary>
        public static string GetPriceTitle(DependencyObject obj)
        {
            // Unset elements return the registered default, an empty string, so the title is never
            // null unless null was set explicitly.
            return (string)obj.GetValue(PriceTitleProperty);
        }

        /// <summary>
        ///     Sets the price title on the element
        /// </summary>
        public static void SetPriceTitle(
            DependencyObject obj,
            string value)

        {
            // Takes any DependencyObject, unlike the other setters here, so a title can also be
            // put on non-UIElement objects such as content elements.
            obj.SetValue(PriceTitleProperty, value);
        }

        /// <summary>
        ///     Gets the old price status from the element
        /// </summary>
        public static string GetStrikeoutPrice(UIElement element)
        {
            // Unset elements return null, so markup binding to this should treat null as "no old
            // price to strike out".
            return (string)element.GetValue(StrikeoutPriceProperty);
        }

        /// <summary>
        ///     Sets the old price status on the element
        /// </summary>
        public static void SetStrikeoutPrice(UIElement element, string value)
        {
            // Any string is stored as is; no price format is checked here.
            element.SetValue(StrikeoutPriceProperty, value);
        }

        /// <summary>
        ///     Gets the visibility value from the element
        /// </summary>
        public static bool GetPriceVisibility(UIElement element)
        {
            // Defaults to false, so an element shows nothing driven by this flag until it is set
            // to true.
            return (bool)element.GetValue(PriceVisibilityProperty);
        }

        /// <summary>
        ///     Sets the visibility value on the element
        /// </summary>
        public static void SetPriceVisibility(UIElement element, bool value)
        {
            // Stored as a bool rather than a Visibility value, so markup must convert it before
            // binding to Visibility.
            element.SetValue(PriceVisibilityProperty, value);
        }

        /// <summary>
        ///     Gets the image source from the element
        /// </summary>
        public static string GetPriceImage(UIElement element)
        {
            // Returns null when unset; the string is an image source path, and nothing here checks
            // that it resolves.
            return (string)element.GetValue(PriceImageProperty);
        }

        /// <summary>
        ///     Sets the image source on the element
        /// </summary>
        public static void SetPriceImage(UIElement element, string value)
        {
            // Only the path string is stored; loading the image is left to whatever binds to it.
            element.SetValue(PriceImageProperty, value);
        }
    }
}
