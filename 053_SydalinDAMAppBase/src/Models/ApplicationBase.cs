/*
 * Runs the WPF application's startup and shutdown, and leaves subclasses to supply the injection
 * model, main window, mutex name, MIPL context, Sentry link and colors. OnStartup builds the Unity
 * container and enforces a single instance through a named mutex. It then migrates settings and
 * awaits InitApplicationAsync, which migrates the catalog, shows a splash screen, initializes MIPL
 * and the CefSharp browser engine, and creates and shows the main window. The window's Loaded
 * event reports startup time and closes the splash, and OnExit shuts the browser engine and MIPL
 * down. The mutex and the MIPL flag are the state that startup, the exception handlers and exit
 * share.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Common.App;
using Common.App.Helpers;
using Common.Core.Containers;
using Common.Core.Containers.Interfaces;
using Common.Core.Containers.Models;
using Common.Core.Models;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.CrashLogging;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.Localizer;
using Common.Native.Helpers;
using Common.UI.Helpers;
using Common.Plugin;
using Common.Settings;
using Common.Settings.Trace;
using Common.UserControls.Colors;
using Common.Update;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using Sydalin.DAM.AppBase.Interfaces;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin.DAM.TopMenu.ViewModels;
using MiplWrapper;
using Prism.Events;
using Unity;
using Application = System.Windows.Application;

namespace Sydalin.DAM.AppBase.Models
{
    public abstract partial class ApplicationBase : Application
    {
        /// <summary>
        /// Captured when the instance is constructed; OnMainWindowLoaded subtracts it from the load
        /// time, so a window loaded 4.5 s later reports a 4.5 s startup.
        /// </summary>
        private readonly DateTime _appStartUtc = DateTime.UtcNow;
        /// <summary>
        /// Held from a successful TryInitMutex until ReleaseMutex; it stays null in plugin mode or
        /// when multiple instances are allowed, and ReleaseMutex then does nothing.
        /// </summary>
        private Mutex _mutex;
        /// <summary>
        /// Set only when MiplInit.Initialize returns Ok; OnExit reads it to decide whether TearDown
        /// is needed.
        /// </summary>
        private volatile bool _isMiplInited;
        private SplashScreen _splash;
        protected WindowBaseHelper WindowHelper { get; } = new WindowBaseHelper();

        protected abstract BaseInjectionModel GetInjectionModel(Dispatcher dispatcher, string name, bool isPlugin, bool isProfilePerformance);

        protected abstract MainWindowBase CreateMainWindow();

        protected abstract string GetMutexName();

        protected abstract MiplContext GetMiplContext();

        protected abstract string GetSentryLink();

        protected abstract IColorsProvider GetColorsProvider();

        /// <summary>
        /// Async void, so the caller does not wait. The container, mutex, color storage,
        /// IOContainer, trace listener and Sentry are set up in this order before settings are
        /// migrated and InitApplicationAsync is awaited under a performance logger.
        /// </summary>
        protected async void OnStartup(object sender, StartupEventArgs e)
        {
            try
            {
                // Plugin mode
                var isPlugin = PluginHelper.Instance.IsPluginMode;

                var applicationName = ResourceAssembly?.GetName().Name;

                // Must run before the injection model is built, because its profile-performance
                // flag is passed into GetInjectionModel.
                LogSettings.Initialize();

                var unityContainer = GetInjectionModel(Dispatcher, applicationName, isPlugin, LogSettings.IsProfilePerformance).InitIOC();
                var argumentsProvider = unityContainer.Resolve<IArgumentsProvider>();
                var settingsProvider = unityContainer.Resolve<IDebugSettingsProvider>();

                // When the arguments ask for it, default debug settings are written before the
                // settings are read for the multiple-instances check below.
                if (argumentsProvider.CheckCreateDefaultDebugSettings())
                {
                    settingsProvider.CreateDefaultSettings();
                }

                // The single-instance check is skipped in plugin mode and when the debug settings
                // allow several instances; when another instance holds the mutex, TryInitMutex has
                // already called Shutdown, so startup just stops here.
                if (!isPlugin && !settingsProvider.GetSettings().GlobalSettings.AllowMultipleInstances && !TryInitMutex())
                {
                    return;
                }

                ColorsStorage.Init(GetColorsProvider());

                IOContainer.Init(unityContainer);
                ApplicationHelper.InitDebugTraceListener();
                InitSentryLogger();
                // Throws when the StartupCrash test setting asks for it; Sentry is already
                // initialized at this point, and the catch below logs and rethrows.
                TestCrashHelper.ThrowStartupCrashIfRequested(settingsProvider.GetSettings().TestCrashes.StartupCrash);

                var hardwareHelper = unityContainer.Resolve<IHardwareHelper>();
                IMigrator migrator = unityContainer.Resolve<IMigrator>();
                // Settings migration runs before DAMSettings is loaded below.
                migrator.MigrateSettings();

                //SettingsProvider must be initialized before InitApplicationAsync() call
                SettingsProvider.DAMSettings.Load();

                // Not awaited: the hardware ID lookup for the Sentry user name runs on the thread
                // pool while initialization continues.
                SetSentryUserName(hardwareHelper);
                var initTask = InitApplicationAsync(unityContainer, migrator, hardwareHelper);
                await LoggersFactory.CreatePerformanceLogger().LogExecutionTimeAsync(initTask, "InitApplication");

                // Falls back to "Application" when ResourceAssembly was null.
                Log.Info((applicationName ?? "Application") + " started.");
            }
            catch (Exception ex)
            {
                // Logged and rethrown; an async void method rethrows on the captured
                // synchronization context, here the WPF dispatcher.
                Log.Warning(ex);
                throw;
            }
        }

        /// <summary>
        /// Every await resumes on the UI thread through ConfigureAwait(true), which the splash,
        /// window creation and Show need.
        /// </summary>
        private async Task InitApplicationAsync(IUnityContainer unityContainer, IMigrator migrator, IHardwareHelper hardwareHelper)
        {
            var pathsProvider = unityContainer.Resolve<IDAMPathsProvider>();
            // The handlers are attached before any window exists, so failures during the rest of
            // initialization reach them.
            Dispatcher.UnhandledException += OnDispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;

            // Plugin logic:
            if (PluginHelper.Instance.IsSilentStart)
            {
                // Silent plugin start does its work with the paths provider and exits with code 0
                // before the translator, MIPL, browser engine or any window is set up.
                PluginHelper.Instance.HandleSilentStartup(pathsProvider);
                SentryLogger.Dispose();
                Shutdown(0);
                return;
            }

            InitTranslator(pathsProvider);

            //Migrate the catalog first, so that the settings related with the catalog will work with the catalog settings.
            MigrationResult migrationResult = await migrator.MigrateInitialCatalogAsync().ConfigureAwait(true);

            // The splash appears only after catalog migration finishes, and OnMainWindowLoaded
            // closes it.
            ShowSplashWindow();
            Init(unityContainer);

            CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());

            // Initialized before the main window is created; a failure is only logged, so startup
            // continues.
            InitWebBrowserEngine(hardwareHelper);

            // Applied before the window is created, so its menus open with the flag already
            // cleared.
            DisableSystemProperty_LeftMenuDropAlignment();
            var window = CreateMainWindow();
            MainWindow = window;
            // Subscribed before Show, so the handler catches the first load and closes the splash.
            window.Loaded += OnMainWindowLoaded;

            // The view model initializes with the catalog migration result before the window is
            // shown.
            await window.InitializeAsync(migrationResult).ConfigureAwait(true);
            window.Show();
            UpdateDialog.Show(true);
            CheckPluginsUpdate();
            await Analytics.SendAsync(AnalyticsEventsEnum.Language, Translator.Instance.GetCurrentCulture().Name).ConfigureAwait(true);
            await SendHardwareConfigurationAsync(unityContainer, hardwareHelper).ConfigureAwait(true);
        }

        /// <summary>
        /// The hardware record is sent when this machine's configuration differs from the stored one
        /// (which the comparison then updates) or was never sent; the settings remember whether it
        /// went out.
        /// </summary>
        private static async Task SendHardwareConfigurationAsync(IUnityContainer unityContainer, IHardwareHelper hardwareHelper)
        {
            var settings = unityContainer.Resolve<ICommonSettings>();
            var current = await Task.Run(hardwareHelper.GetHardwareConfiguration).ConfigureAwait(true);
            var isChanged = unityContainer.Resolve<HardwareConfiguration>().CheckIfConfigurationChanged(current);
            if (isChanged || !settings.HardwareSent)
            {
                // HardwareSent takes the send result, so a failed send leaves it false and the
                // next run tries again even when the hardware is unchanged.
                settings.HardwareSent = await Analytics.SendAsync(AnalyticsEventsEnum.HardwareStatistic).ConfigureAwait(true);
            }
        }

        private static void CheckPluginsUpdate() => IOContainer.Instance.Resolve<IPluginManager>().CheckPluginsUpdate();

        private static void InitTranslator(IDAMPathsProvider pathsProvider)
        {
            var appInfo = IOContainer.Instance.Resolve<IApplicationInfo>();
            Translator.InitTranslateConverter(translationHelper: new Common.Localizer.Helpers.TranslationHelper(pathsProvider.GetAppSettingsFolder(), appInfo.AppName),
                new Common.Localizer.Helpers.ResourceHelper());
        }

        private void InitSentryLogger() => SentryLogger.Initialize(GetSentryLink(), postfixDiskCacheFolder: "release_");

        /// <summary>
        /// Fire-and-forget on the thread pool; the returned task is not kept.
        /// </summary>
        private static void SetSentryUserName(IHardwareHelper hardwareHelper) => Task.Run(() => SentryLogger.SetUserName(hardwareHelper.GetUserHID()));

        /// <summary>
        /// Returns true when this process created the mutex, and false when a mutex with the same
        /// name already existed.
        /// </summary>
        private bool TryInitMutex()
        {
            try
            {
                // OpenExisting throws when no mutex of that name exists; the catch turns that into
                // null, which marks this as the first instance.
                _mutex = Mutex.OpenExisting(GetMutexName());
            }
            catch
            {
                _mutex = null;
            }

            bool result;
            if (_mutex == null)
            {
                result = true;
                // Created owned by this thread, and released on Exit through CloseMutexHandler.
                _mutex = new Mutex(true, GetMutexName());
                Exit += CloseMutexHandler;
            }
            else
            {
                result = false;
                NativeMethods.PostActivateWindowMessage(); // No sense to wait this result, because on an application restart message won't be catch
                SentryLogger.Dispose();
                // The second instance ends with code 0 after posting the activate-window message.
                Shutdown(0);
            }

            return result;
        }

        protected void CloseMutexHandler(object sender, EventArgs e) => ReleaseMutex();

        [HandleProcessCorruptedStateExceptions, SecurityCritical]
        private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Each inner exception of the aggregate is logged separately.
            foreach (Exception ex in e.Exception.InnerExceptions)
            {
                Log.Error(ex);
            }
        }

        [HandleProcessCorruptedStateExceptions, SecurityCritical]
        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // The Sentry report is flushed synchronously before disposal; e.Handled is left false,
            // so WPF still treats the exception as unhandled.
            SentryLogger.CaptureUnhandledException(e.Exception);
            SentryLogger.FlushAsync().Wait();
            SentryLogger.Dispose();

            Log.Fatal(e.Exception);

            // Any missing link in this chain yields null, and any exception is swallowed, so the
            // mutex is still released afterwards.
            try
            {
                (MainWindow?.DataContext as IMainWindowViewModelBase)?.Container?.BlackListManager?.SaveHash();
            }
            catch
            {
                // no op
            }

            ReleaseMutex();
        }

        /// <summary>
        /// Does nothing when no mutex was taken; Dispose runs even when Close throws.
        /// </summary>
        private void ReleaseMutex()
        {
            try
            {
                _mutex?.Close();
            }
            finally
            {
                _mutex?.Dispose();
            }
        }

        private void OnMainWindowLoaded(object sender, RoutedEventArgs e)
        {
            var t = DateTime.UtcNow - _appStartUtc;
            // The analytics send is not awaited, so closing the splash does not wait for it.
            Analytics.SendAsync(AnalyticsEventsEnum.AppStartUp, t);

            CloseSplashScreen();
        }

        protected void OnExit(object sender, ExitEventArgs e)
        {
            // The browser engine is shut down on the dispatcher thread; the call is skipped when
            // there is no dispatcher.
            Dispatcher?.Invoke(ShutdownWebBrowserEngine);

            if (_isMiplInited)
            {
                MiplInit.TearDown();
            }

            SentryLogger.Dispose();
        }

        /// <summary>
        /// Sets up the loader app storages and app settings, then initializes MIPL with the
        /// subclass context and the app settings folder.
        /// </summary>
        private void Init(IUnityContainer unityContainer)
        {
            AppStorages.LoaderApp = new LoaderApp();
            AppStorages.LoaderApp.InitAppStorages();

            AppStorages.AppSettings = unityContainer.Resolve<IAppSettings>();

            var folder = unityContainer.Resolve<IPathsProvider>().GetAppSettingsFolder();
            // init minl
            var context = GetMiplContext();
            //Initialize MIPL Manager
            _isMiplInited = MiplInit.Initialize(context, folder) == MiplInitErrorCode.Ok;
        }

        protected virtual void ShowSplashWindow()
        {
            var screen = Screen.PrimaryScreen;
            // A primary screen wider than 2000 pixels gets the double-size image: a width of 2560
            // picks loading2x.png and 1920 picks loading.png.
            _splash = screen.Bounds.Width > 2000 ? new SplashScreen("/Resources/loading2x.png") : new SplashScreen("/Resources/loading.png");
            // Neither auto-closing nor topmost; CloseSplashScreen closes it.
            _splash.Show(false, false);
        }

        /// <summary>
        /// Expects ShowSplashWindow to have run, since _splash is set only there; the one-tick fade
        /// makes the splash vanish almost at once.
        /// </summary>
        protected virtual void CloseSplashScreen() => _splash.Close(new TimeSpan(1));

        private void DisableSystemProperty_LeftMenuDropAlignment()
        {
            try
            {
                // When Windows reports right-aligned menu drops, reflection sets the private
                // static field behind SystemParameters.MenuDropAlignment to false, so menus open
                // as if the setting were off; a missing field is skipped and any exception
                // ignored.
                if (SystemParameters.MenuDropAlignment)
                {
                    typeof(SystemParameters).GetField("_menuDropAlignment", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                        ?.SetValue(null, false);
                }
            }
            catch
            {
                // no op
            }
        }

        private void InitWebBrowserEngine(IHardwareHelper hardwareHelper)
        {
            try
            {
                // The browser user agent carries the app name, the full version and the hardware
                // user ID.
                var appName = ApplicationHelper.AppInfo.AppName;
                var appVersion = ApplicationHelper.AppInfo.AppVersionFull;
                var userHid = hardwareHelper.GetUserHID();
                CefSharp.Cef.Initialize(Common.WebBrowser.Helpers.BrowserHelper.GetCefSettings($"Sydalin ({appName}, {appVersion}, Win; {userHid})"));
            }
            catch (Exception ex)
            {
                Log.Warning(ex);
            }
        }

        private void ShutdownWebBrowserEngine() => CefSharp.Cef.Shutdown();
    }
}
