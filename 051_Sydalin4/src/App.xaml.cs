/*
 * Configures the Sydalin4 desktop application by overriding ApplicationBase hooks. The Get and
 * Create overrides each return a fixed value or a new object: an injection model built with a
 * fresh EventAggregator and the window helper, a main window with its own view model, a colors
 * provider, and the MIPL context. The splash window is the only state kept between calls.
 * ShowSplashWindow creates and shows it, and CloseSplashScreen closes it and forgets it.
 */
using System.Windows.Threading;
using Common.App;
using Prism.Events;
using Sydalin.DAM.AppBase.Models;
using Sydalin4.MainContent.Models;
using Sydalin4.Styles;

using Common.UserControls.Colors;

using Sydalin4.Splash;

using Sydalin.DAM.TopMenu.UserControls;
using MiplWrapper;

using Sydalin4.ViewModels;

using System.Windows;
using Common.Infrastructure.ApplicationEnvironment;

namespace Sydalin4
{
    public partial class App : ApplicationBase
    {
        private SplashScreenWindow _window;
        private const string DamMutexName = "{6E9710E3-1F31-47A5-8BDB-A4C5DF755768}";

        protected override BaseInjectionModel GetInjectionModel(Dispatcher dispatcher, string name, bool isPlugin, bool isProfilePerformance)
        {
            return new L4InjectionModel(dispatcher, new EventAggregator(), WindowHelper, name, isPlugin, isProfilePerformance);
        }

        protected override MainWindowBase CreateMainWindow()
        {
            return new MainWindow(new MainWindowViewModel(), WindowHelper);
        }

        protected override string GetMutexName()
        {
            return DamMutexName;
        }

        protected override MiplContext GetMiplContext()
        {
            return MiplContext.Sydalin4;
        }

        protected override string GetSentryLink()
        {
            return "https://SENTRY_PUBLIC_KEY@sentry.io/SENTRY_PROJECT_ID";
        }

        protected override IColorsProvider GetColorsProvider()
        {
            return new L4ColorsProvider();
        }

        protected override void ShowSplashWindow()
        {
            _window = new SplashScreenWindow();
            _window.Show();
        }

        protected override void CloseSplashScreen()
        {
            // The null-conditional close lets this run before ShowSplashWindow, or a second time,
            // without error. Clearing the field drops the reference to the closed window.
            _window?.Close();
            _window = null;
        }
    }
}
