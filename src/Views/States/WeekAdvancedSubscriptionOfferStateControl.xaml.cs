using System.Windows;
using System.Windows.Controls;

namespace Monetization.Views.States
{
    /// <summary>
    /// Interaction logic for WeekAdvancedSubscriptionOfferStateControl.xaml
    /// </summary>
    public partial class WeekAdvancedSubscriptionOfferStateControl : UserControl
    {
        /// <summary>
        ///     Attached property to store the price title on the element
        /// </summary>
        public static readonly DependencyProperty PriceTitleProperty =
            DependencyProperty.RegisterAttached(
                "PriceTitle", typeof(string),
                typeof(WeekAdvancedSubscriptionOfferStateControl),
                new PropertyMetadata(string.Empty));

        /// <summary>
        ///     Gets the price title from the element
        /// </summary>
        public static string GetPriceTitle(DependencyObject obj)
        {
            // Only the title property is declared for this page; returns an empty string when
            // unset, never the default null.
            return (string)obj.GetValue(PriceTitleProperty);
        }

        /// <summary>
        ///     Sets the price title on the element
        /// </summary>
        public static void SetPriceTitle(
            DependencyObject obj,
            string value)
        {
            // Registered with this class as owner, so markup must use this class's prefix; the
            // same name on another page is a separate property.
            obj.SetValue(PriceTitleProperty, value);
        }

        /// <summary>
        /// Markup loaded here may already read PriceTitle, which is safe because the static field
        /// is set before any instance is built.
        /// </summary>
        public WeekAdvancedSubscriptionOfferStateControl()
        {
            // Must run before markup elements are touched.
            InitializeComponent();
        }
    }
}
