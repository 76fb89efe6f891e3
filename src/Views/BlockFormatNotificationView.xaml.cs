/*
 * Code-behind for a non-rectangular notification window that loads its XAML, then applies the
 * style found under the MyWindowStyle resource key.
 */
using System.Windows;
using System.Windows.Controls;
using Common.DravotoDialogs;
using Common.TranslationSpring.Wpf;
using Common.Utils;
using Dravoto.CustomControls;

namespace Monetization.Views
{
	public partial class BlockFormatNotificationView : NonRectWindow
	{
		public BlockFormatNotificationView()
		{
			InitializeComponent();
			Style = (Style) TryFindResource("MyWindowStyle");
		}
	}
}
