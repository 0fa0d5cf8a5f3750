/*
 * Splash window that loads its XAML content and then binds it to a new SplashScreenWindowViewModel
 * as its data context.
 */
using System.Windows;

namespace Sydalin4.Splash
{
    /// <summary>
    /// Interaction logic for SplashScreenWindow.xaml
    /// </summary>
    public partial class SplashScreenWindow : Window
    {
        public SplashScreenWindow()
        {
            InitializeComponent();

           this.DataContext =  new SplashScreenWindowViewModel();
        }
    }
}
