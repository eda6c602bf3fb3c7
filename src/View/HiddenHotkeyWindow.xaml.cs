using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace GurLoader.View
{
    /// <summary>
    /// Main window that is hidden to listen for the hotkey events
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class HiddenHotkeyWindow : Window, IWindow
    {
        /// <summary>
        /// Initializes an instance of HiddenHotkeyWindow
        /// </summary>
        public HiddenHotkeyWindow()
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
            // Hiding keeps the instance reusable; once Close runs, WPF refuses to show the same
            // window again.
            this.Hide();
        }

        /// <summary>
        /// Show the window modally
        /// </summary>
        public void ShowDialogWindow()
        {
            // Blocks the caller until this window closes, while ShowWindow returns at once.
            this.ShowDialog();
        }
    }
}
