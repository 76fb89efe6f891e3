using System.Windows.Controls;

namespace Monetization.Views.States
{
    /// <summary>
    /// Interaction logic for EnterKeyStateControl.xaml
    /// </summary>
    public partial class EnterKeyStateControl : UserControl
    {
        public EnterKeyStateControl()
        {
            InitializeComponent();
        }
    }
}
