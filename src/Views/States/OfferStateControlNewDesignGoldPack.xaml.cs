/*
 * Code-behind for a WPF user control whose content comes wholly from its XAML.
 */
using System.Windows.Controls;

namespace Monetization.Views.States
{
    /// <summary>
    /// Interaction logic for OfferStateControlNewDesignGoldPack.xaml
    /// </summary>
    public partial class OfferStateControlNewDesignGoldPack : UserControl
    {
        public OfferStateControlNewDesignGoldPack()
        {
            // Builds the XAML-defined elements; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
