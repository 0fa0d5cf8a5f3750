/*
 * Supplies the application-specific pieces that the App base class asks for through overrides: the
 * injection model, the main window, the single-instance mutex name, the Mipl context, the Sentry
 * address, the colors provider and the splash window. ShowSplashWindow keeps the window in a field
 * so that CloseSplashScreen can close it later. Closing clears the field, so a second close, or a
 * close with no prior show, does nothing.
 */
using System.Windows.Threading;
using Common.App;
using Common.Native.Helpers;
using Common.UserControls.Colors;
using Sydalin.DAM.AppBase.Models;
using Sydalin4.MainContent.Models;
using Sydalin4.Splash;
using Sydalin4.Styles;
using Sydalin4.ViewModels;
using MiplWrapper;
using Prism.Events;

namespace Sydalin4
{
    public partial class App
    {
        private SplashScreenWindow _window;
        private const string DamMutexName = "{6E9710E3-1F31-47A5-8BDB-A4C5DF755768}";

        protected override BaseInjectionModel GetInjectionModel(Dispatcher dispatcher, string name, bool isPlugin, bool isProfilePerformance)
        {
            // Each call builds a new EventAggregator, and the inherited WindowHelper is passed
            // into the model.
            return new L4InjectionModel(dispatcher, new EventAggregator(), WindowHelper, name, isPlugin, isProfilePerformance);
        }

        protected override MainWindowBase CreateMainWindow()
        {
            // The window gets a new view model and the same WindowHelper the injection model
            // receives.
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
            _window?.Close();
            _window = null;
        }
    }
}
