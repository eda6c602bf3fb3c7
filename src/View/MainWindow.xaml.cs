/*
 * Adapts the WPF window to IWindow by forwarding each method to Close, Show, Hide or ShowDialog;
 * ShowDialogWindow blocks until the window closes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace GurLoader.View
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class MainWindow : Window, IWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        public void CloseWindow()
        {
            Close();
        }

        public void ShowWindow()
        {
            Show();
        }

        public void HideWindow()
        {
            Hide();
        }

        public void ShowDialogWindow()
        {            
            ShowDialog();
        }
    }
}
