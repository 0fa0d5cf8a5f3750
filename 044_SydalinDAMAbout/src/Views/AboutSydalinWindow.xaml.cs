/*
 * Builds the About window, binds it to a view model whose close command calls this window's Close,
 * and makes the application's main window its owner.
 */
using System.Windows;
using Sydalin.DAM.About.ViewModels;


namespace Sydalin.DAM.About.Views
{
    /// <summary>
    /// Interaction logic for AboutSydalinWindow.xaml
    /// </summary>
    public partial class AboutSydalinWindow : Window
    {
        public AboutSydalinWindow()
        {
            InitializeComponent();
            DataContext = new AboutWindowViewModel(Close);
            Owner = Application.Current.MainWindow;
        }
    }
}
