using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Dravoto.CustomControls
{
    /// <summary>
    /// A window without the system frame and with a transparent background, so its content gives
    /// it its shape; it is dragged by pressing the left mouse button anywhere on it.
    /// </summary>
    public class NonRectWindow : Window
    {
        public NonRectWindow()
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            ResizeMode = ResizeMode.NoResize;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (!e.Handled && e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
