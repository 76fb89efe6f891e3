/*
 * Code-behind for a WPF user control whose content comes wholly from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Monetization.Views.States
{
    /// <summary>
    /// Interaction logic for DiscountOfferStateControl.xaml
    /// </summary>
    public partial class DiscountOfferStateControl : UserControl
    {
        public DiscountOfferStateControl()
        {
            // Builds the XAML-defined elements; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
