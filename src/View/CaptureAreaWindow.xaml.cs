/*
 * Turns left-button presses, drags and releases on the window into start, update and end selection
 * calls on the CaptureAreaViewModel held in DataContext, and Escape into a cancel. The IWindow
 * members let code that knows only that interface show, hide or close the window.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using GurLoader.ViewModel;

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
        /// The cast runs on each access, so a DataContext of another type throws
        /// InvalidCastException when a handler fires.
        /// </summary>
        private CaptureAreaViewModel Model
        {
            get { return (CaptureAreaViewModel)this.DataContext; }
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Capturing the mouse first keeps move and button-up events coming to this window even
            // if the pointer leaves it, so the selection can still end.
            this.CaptureMouse();
            this.Model.StartSelection(e.GetPosition(this));
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Moves with the left button up are ignored, so the selection changes only during a
            // drag.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.Model.UpdateSelection(e.GetPosition(this));
            }
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ReleaseMouseCapture();
            this.Model.EndSelection(e.GetPosition(this));
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Model.CancelSelection();
            }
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
            this.Hide();
        }

        /// <summary>
        /// Shows the window modally
        /// </summary>
        public void ShowDialogWindow()
        {
            this.ShowDialog();
        }
    }
}
