using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Navigation;
using GurLoader.ViewModel;

namespace GurLoader.View
{
    /// <summary>
    /// Interaction logic for LoginView.xaml: the browser opens on the view model's CurrentUri and
    /// hands each navigation to its NavigatedCommand.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class LoginView : Window, IWindow
    {
        public LoginView()
        {
            InitializeComponent();
            this.DataContextChanged += (sender, e) => this.Browser.Navigate(((LoginViewModel)e.NewValue).CurrentUri);
        }

        private void OnNavigated(object sender, NavigationEventArgs e)
        {
            ((LoginViewModel)this.DataContext).NavigatedCommand.Execute(e);
        }

        public void CloseWindow()
        {
            this.Close();
        }

        public void ShowWindow()
        {
            this.Show();
        }

        public void HideWindow()
        {
            this.Hide();
        }

        public void ShowDialogWindow()
        {
            this.ShowDialog();
        }
    }
}
