/*
 * Creates the language selection window and gives its view model the window's Close method, so
 * saving or cancelling closes the window.
 */
using System.Windows;

using Common.UI.Controls.Culture.ViewModels;

namespace Common.UI.Controls.Culture.Views
{
    /// <summary>
    /// Interaction logic for SelectLanguageWindow.xaml
    /// </summary>
    internal partial class SelectLanguageWindow : Window
    {
        public SelectLanguageWindow()
        {
            InitializeComponent();
            LoadDataContext();
        }

        private void LoadDataContext()
        {
            DataContext = new SelectLanguageWindowViewModel(Close);
        }
    }
}
