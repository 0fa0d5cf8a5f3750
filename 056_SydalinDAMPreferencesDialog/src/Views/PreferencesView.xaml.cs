/*
 * Code-behind for the preferences window; it only builds the components declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Sydalin.DAM.PreferencesDialog.ViewModels;

namespace Sydalin.DAM.PreferencesDialog.Views
{
    public partial class PreferencesView : Window
    {
        public PreferencesView()
        {
            InitializeComponent();
        }
    }
}
