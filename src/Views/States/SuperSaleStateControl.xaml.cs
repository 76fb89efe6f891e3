using System.Windows.Controls;

namespace Monetization.Views.States
{
    /// <summary>
    /// Interaction logic for SuperSaleStateControl.xaml
    /// </summary>
    public partial class SuperSaleStateControl : UserControl
    {
        /// <summary>
        /// Built entirely from its XAML markup file; no code-behind state.
        /// </summary>
        public SuperSaleStateControl()
        {
            // Must run first so named elements from the markup exist.
            InitializeComponent();
        }
    }
}
