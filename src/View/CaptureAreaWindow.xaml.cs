using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace GurLoader.View
{
    /// <summary>
    /// Interaction logic for CaptureArea.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class CaptureAreaWindow : Window, IWindow
    {
        /// <summary>
        /// Initializes an instance of CaptureAreaWindow
        /// </summary>
        public CaptureAreaWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Closes the window
        /// </summary>
        public void CloseWindow()
        {
            this.Close();
        }

        /// <summary>
        /// Shows the window
        /// </summary>
        public void ShowWindow()
        {
            this.Show();
        }

        /// <summary>
        /// Hides the window
        /// </summary>
        public void HideWindow()
        {
            // Hiding keeps the window reusable; a closed WPF window cannot be shown again.
            this.Hide();
        }

        /// <summary>
        /// Shows the window modally
        /// </summary>
        public void ShowDialogWindow()
        {
            // Blocks the caller until the window closes, unlike ShowWindow.
            this.ShowDialog();
        }
    }
}
