using System.Diagnostics.CodeAnalysis;
using GurLoader.ViewModel;

namespace GurLoader.View
{
    /// <summary>
    /// Creates the default views and view components
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DefaultViewBuilder : IViewBuilder
    {
        /// <summary>
        /// Creates the main window
        /// </summary>
        /// <param name="vm">Holds the model for the window</param>
        /// <param name="isVisible">Determine if the method should preset the window visible or not</param>
        /// <returns>Returns the main window</returns>
        public IWindow CreateMainWindow(GurLoaderViewModel vm, bool isVisible)
        {
            var window = new MainWindow
            {
                DataContext = vm
            };
            window.Show(); //show the window so its load on taskbar
            // Hidden after Show, so the window has been created and loaded even when it is not to
            // be visible.
            if (isVisible == false)
            {
                window.Hide();
            }

            return window;
        }

        /// <summary>
        /// Holds the creation logic for the hidden hot key window.
        /// </summary>
        /// <returns>Returns an instance of the hidden hot key window.</returns>
        public IWindow CreateHotkeyWindow(bool isVisible)
        {
            var hiddenHotkeyWindow = new HiddenHotkeyWindow();
            // Shown first so its native window exists even when it is to stay hidden.
            hiddenHotkeyWindow.Show();

            if (isVisible == false)
            {
                hiddenHotkeyWindow.Hide();
            }

            return hiddenHotkeyWindow;
        }

        /// <summary>
        /// Holds the creation logic for the capture area window.
        /// </summary>
        /// <returns>Returns an instance of the hidden capture area window.</returns>
        public IWindow CreateCaptureAreaWindow(CaptureAreaViewModel vm, int top, int left, int width, int height)
        {
            var captureAreaWindow = new CaptureAreaWindow();
            // WPF treats these values as device-independent units.
            captureAreaWindow.Top = top;
            captureAreaWindow.Left = left;
            captureAreaWindow.Width = width;
            captureAreaWindow.Height = height;
            captureAreaWindow.DataContext = vm;
            // Attached before ShowDialog, which blocks; the view model closes the window through
            // this handler.
            vm.RequestClose += (sender, e) =>
            {
                captureAreaWindow.CloseWindow();
            };
            // Returns only after the window has closed, so the caller receives a closed window.
            captureAreaWindow.ShowDialog();

            return captureAreaWindow;
        }

        /// <summary>
        /// Holds the creation logic for the login windw.
        /// </summary>
        /// <returns>Returns an instance of the login window.</returns>
        public IWindow CreateLoginWindow(LoginViewModel viewModel)
        {
            // Returned without being shown; the caller decides how to display it.
            var loginWindow = new LoginView();
            loginWindow.DataContext = viewModel;

            return loginWindow;
        }
    }
}
