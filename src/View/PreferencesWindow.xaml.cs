/*
 * Code-behind for the preferences window; the constructor only loads its XAML through
 * InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace GurLoader.View
{
    /// <summary>
    /// Interaction logic for PreferencesWindow.xaml
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class PreferencesWindow : Window
    {
        public PreferencesWindow()
        {
            InitializeComponent();
        }
    }
}
