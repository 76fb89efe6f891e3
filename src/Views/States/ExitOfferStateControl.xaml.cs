using System.Windows.Controls;

namespace Monetization.Views.States
{
    /// <summary>
    /// Interaction logic for ExitOfferStateControl.xaml
    /// </summary>
    public partial class ExitOfferStateControl : UserControl
    {
        /// <summary>
        /// Built from the XAML markup file of the same name; the constructor adds no state of its
        /// own, so the page's look and bindings live in the markup.
        /// </summary>
        public ExitOfferStateControl()
        {
            // Must run before any named element from the markup is used, because those fields stay
            // null until this call loads the tree.
            InitializeComponent();
        }
    }
}
