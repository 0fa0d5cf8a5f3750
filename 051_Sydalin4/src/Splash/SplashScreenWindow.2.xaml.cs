/*
 * The splash window binds to a view model whose VersionText joins the translated word "Version", a
 * space and the about-version, rebuilt on every read.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;

namespace Sydalin4.Splash
{
    public partial class SplashScreenWindow
    {
        public SplashScreenWindow()
        {
            InitializeComponent();
            DataContext = new SplashScreenWindowViewModel();
        }
    }

    public class SplashScreenWindowViewModel : ObservableItem
    {
        public string VersionText => GetVersion();

        private static string GetVersion()
        {
            return TranslatorExtension.Translate("Version")+" "+ApplicationHelper.GetAboutVersion();
        }
    }
}
