/*
 * Show picks the thread and hands over to ShowDialog, which builds a window from a docked icon,
 * wrapped text and a right-aligned button, then blocks until the window closes. The icon comes
 * from CreateIconSource, which turns a Windows system icon into a WPF bitmap. The only state is
 * the caption provider, set once in a constructor.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Common.DravotoDialogs
{
    /// <summary>
    /// A modal WPF message dialog with an icon, the text and one button, whose caption is the OK
    /// text of the button text provider. Called off the UI thread, it shows through the
    /// application's dispatcher.
    /// </summary>
    public class DravotoDialogShower : IDravotoDialogShower
    {
        private readonly DravotoDialogButtonTextProvider _buttonTextProvider;

        /// <summary>
        /// Captions are read from DravotoCommon once here, so a later change of
        /// DravotoCommon.Culture does not reach this instance.
        /// </summary>
        public DravotoDialogShower()
            : this(new DravotoDialogButtonTextProvider(DravotoCommon.OK, DravotoCommon.Yes, DravotoCommon.Cancel, DravotoCommon.No))
        {
        }

        public DravotoDialogShower(DravotoDialogButtonTextProvider buttonTextProvider)
        {
            _buttonTextProvider = buttonTextProvider;
        }

        public void Show(string title, string text, DravotoDialogIcon icon)
        {
            var dispatcher = Application.Current?.Dispatcher;
            // With no WPF Application there is no dispatcher, and the dialog runs on the calling
            // thread; Invoke is synchronous, so Show returns only after the dialog closes on
            // either path.
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.Invoke(() => ShowDialog(title, text, icon));
                return;
            }
            ShowDialog(title, text, icon);
        }

        private void ShowDialog(string title, string text, DravotoDialogIcon icon)
        {
            var window = new Window
            {
                Title = title,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            var owner = Application.Current?.MainWindow;
            // WPF throws if Owner is a window that has not been shown, so a hidden main window
            // leaves the dialog centred on the screen.
            if (owner != null && owner.IsVisible)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            // IsDefault lets Enter click the button, and IsCancel lets Escape close the dialog.
            var okButton = new Button
            {
                Content = _buttonTextProvider.Ok,
                IsDefault = true,
                IsCancel = true,
                MinWidth = 80,
                Margin = new Thickness(0, 16, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Right
            };
            okButton.Click += (sender, args) => window.Close();

            var iconImage = new System.Windows.Controls.Image
            {
                Source = CreateIconSource(icon),
                Width = 32,
                Height = 32,
                Margin = new Thickness(0, 0, 12, 0),
                VerticalAlignment = VerticalAlignment.Top
            };
            var message = new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, MaxWidth = 420 };

            // The message is added last, so it fills the space the left-docked icon leaves.
            var body = new DockPanel();
            DockPanel.SetDock(iconImage, Dock.Left);
            body.Children.Add(iconImage);
            body.Children.Add(message);

            var root = new StackPanel { Margin = new Thickness(16) };
            root.Children.Add(body);
            root.Children.Add(okButton);
            window.Content = root;

            window.ShowDialog();
        }

        private static BitmapSource CreateIconSource(DravotoDialogIcon icon)
        {
            // Every icon but Error, including Info, gets the Information system icon.
            Icon systemIcon = icon == DravotoDialogIcon.Error ? SystemIcons.Error : SystemIcons.Information;
            return Imaging.CreateBitmapSourceFromHIcon(systemIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
