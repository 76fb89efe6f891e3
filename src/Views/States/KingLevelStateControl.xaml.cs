using System.Windows.Controls;

namespace Monetization.Views.States
{
    /// <summary>
    /// Interaction logic for KingLevelStateControl.xaml
    /// </summary>
    public partial class KingLevelStateControl : UserControl
    {
        /// <summary>
        /// Built entirely from its XAML markup file.
        /// </summary>
        public KingLevelStateControl()
        {
            // Must run first so named elements from the markup exist.
            InitializeComponent();
        }
    }
}
