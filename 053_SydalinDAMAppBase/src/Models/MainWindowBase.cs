/*
 * Serves as the base main window. It binds to the view model, tracks the open image document
 * through event-aggregator events, and sets the window placement once the source is initialized.
 * On closing it asks about unsaved changes, then publishes CloseAppEvent and shuts the application
 * down. ApplicationBase awaits InitializeAsync, which passes through to the view model, before it
 * shows the window.
 */
using System.ComponentModel;
using Common.Core.Interfaces;
using Common.CustomMessageBox;
using Common.FileSaveDialog.ViewModels;
using Common.FileSaveDialog.Views;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Events;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.Native.Helpers;
using Common.UI.Helpers;
using Sydalin.DAM.AppBase.Interfaces;
using Sydalin.DAM.Core.Settings;
using Prism.Events;
using static Common.Core.Events.DocumentEvents;
using Application = System.Windows.Application;
using WindowState = System.Windows.WindowState;
using static System.Windows.SystemParameters;
using System.Threading.Tasks;
using System.Windows;

namespace Sydalin.DAM.AppBase.Models
{
    public abstract partial class MainWindowBase : Window
    {
        private readonly IWindowHelper _windowBaseHelper;
        private readonly IMainWindowViewModelBase _viewModel;
        /// <summary>
        /// NewDocumentCreated sets this and DocumentUnloaded clears it; null means nothing is open,
        /// so closing skips the save prompt.
        /// </summary>
        private IImageDocument _document;

        protected MainWindowBase(IMainWindowViewModelBase viewModel, WindowBaseHelper windowHelper)
        {
            _windowBaseHelper = windowHelper;
            // The helper gets this window before SourceInitialized can fire, because that handler
            // uses it to set the placement.
            windowHelper.SetWindow(this);
            SourceInitialized += Window_SourceInitialized;
            _viewModel = viewModel;
            DataContext = viewModel;

            var eventAggregator = EventContainer.EventInstance.EventAggregator;
            // All three subscriptions run on the UI thread and ask the aggregator to keep strong
            // references to their handlers.
            eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(document => _document = document, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<DocumentUnloaded>().Subscribe(() => _document = null, ThreadOption.UIThread, true);
            eventAggregator.GetEvent<DocumentSaveFailed>().Subscribe(ShowSaveFailed, ThreadOption.UIThread, true);
        }

        /// <summary>
        /// A save that failed leaves this window open with the document's changes; the user is told.
        /// </summary>
        private void ShowSaveFailed(IImageDocument document)
        {
            var text = string.Format("The document {0} could not be saved.".Translate(), document.Name);
            CustomMessageBox.ShowDialog(new MessageBoxInfo(text, "<AppName>".Translate()));
        }

        public Task InitializeAsync(MigrationResult migrationResult) => _viewModel.InitializeAsync(migrationResult);

        /// <summary>
        /// Subscribers to CloseAppEvent run before the whole application shuts down, not only this
        /// window. With unsaved changes in the open image the save-changes dialog asks first: Save
        /// and Don't Save go on closing, Cancel keeps the window open.
        /// </summary>
        public void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (_document?.GetUnsavedChangesPresent() == true)
            {
                // Cancel is set first, so closing the dialog any way other than through the
                // callback keeps the window open; ShowDialog blocks until the user chooses.
                e.Cancel = true;
                new FileSaveDialogView
                {
                    Owner = this,
                    DataContext = new FileSaveDialogViewModel(_document.Name, () => e.Cancel = false)
                }.ShowDialog();

                if (e.Cancel)
                {
                    return;
                }
            }

            EventContainer.EventInstance.EventAggregator.GetEvent<CloseAppEvent>().Publish();
            // Shutdown is called explicitly, so closing this window ends the whole application.
            Application.Current?.Shutdown();
        }

        /// <summary>
        /// The first launch gets the first-launch layout; later launches restore the saved placement.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // IsFirstLaunch comes from DAMSettings, which OnStartup loads before the window is
            // created.
            if (SettingsProvider.DAMSettings.IsFirstLaunch)
            {
                SetFirstLaunchWindowSettings();
            }
            else
            {
                _windowBaseHelper.SetPlacement();
            }
        }

        protected virtual void SetFirstLaunchWindowSettings()
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            CenterWindowOnScreen();
        }

        protected void CenterWindowOnScreen()
        {
            // Example: a 1920 by 1080 screen and an 800 by 600 window give Left 560 and Top 240.
            double left = PrimaryScreenWidth / 2 - Width / 2;
            double top = PrimaryScreenHeight / 2 - Height / 2;
            Left = left;
            Top = top;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // The placement is read after the Closing handlers run, even when one of them
            // cancelled the close.
            _windowBaseHelper.GetPlacement();
        }

        protected void Minimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        protected void Maximize_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing in NoResize mode, as on first launch; otherwise Normal becomes
            // Maximized, and any other state, Minimized included, becomes Normal.
            if (ResizeMode != ResizeMode.NoResize)
            {
                WindowState = WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
