/*
 * Base view model for the main window. It holds the shortcuts view model, the top menu and the
 * current main content element, and raises change notification on the settable ones. Subclasses
 * implement InitializeAsync and the main content factory. The protected overload gathers the image
 * reader, loader, paths provider and first-launch flag from the global IOContainer and passes them
 * to that factory. GetContainerAsync resolves and initializes the DAMContainer on its first call
 * and returns the same object afterward.
 */
using System.Threading.Tasks;
using System.Windows;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels.Migration;
using Common.MVVM;
using Sydalin.DAM.AppBase.Interfaces;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.TopMenu.ViewModels;
using Unity;

namespace Sydalin.DAM.AppBase.ViewModels
{
    public abstract class MainWindowViewModelBase<T> : ObservableItem, IMainWindowViewModelBase
        where T : ObservableItem
    {
        private TopMenuViewModel _topMenuViewModel;
        private FrameworkElement _mainWindowContent;

        /// <summary>
        /// Gets the container.
        /// </summary>
        /// <value>The container.</value>
        public DAMContainer Container { get; protected set; }

        #region Properties
        /// <summary>
        /// Resolved in the constructor, so IOContainer.Instance must already be configured when any
        /// subclass is created.
        /// </summary>
        public ShortcutsViewModel ShortcutsViewModel { get; }

        public FrameworkElement MainWindowContent
        {
            get => _mainWindowContent;
            set
            {
                // Notification is raised only when a different reference is assigned.
                if (_mainWindowContent != value)
                {
                    _mainWindowContent = value;
                    RaisePropertyChanged(nameof(MainWindowContent));
                }
            }
        }

        public TopMenuViewModel TopMenuViewModel
        {
            get => _topMenuViewModel;
            set
            {
                if (_topMenuViewModel != value)
                {
                    _topMenuViewModel = value;
                    RaisePropertyChanged(nameof(TopMenuViewModel));
                }
            }
        }
        #endregion

        protected MainWindowViewModelBase()
        {
            ShortcutsViewModel = IOContainer.Instance.Resolve<ShortcutsViewModel>();
        }

        /// <summary>
        /// Инициализация представления
        /// </summary>
        /// <param name="migrationResult"></param>
        /// <returns></returns>
        public abstract Task InitializeAsync(MigrationResult migrationResult);

        /// <summary>
        /// Implemented by subclasses. The overload below fills every argument except the container.
        /// </summary>
        protected abstract T CreateMainContentViewModel(DAMContainer container, IImageReaderWrapper reader, IImageLoader loader, IPathsProvider pathsProvider, bool isFirstLaunch);

        #region Protected methods

        /// <summary>
        /// Получает контейнер
        /// </summary>
        /// <returns></returns>
        protected async Task<DAMContainer> GetContainerAsync(ICatalogPathCreator pathCreator)
        {
            // The container is created only once; on later calls the pathCreator argument is
            // ignored. Container is assigned before the await, so a call made while
            // InitManagersAsync is still running gets the same object without waiting for it.
            if (Container == null)
            {
                Container = IOContainer.Instance.Resolve<DAMContainer>();
                await Container.InitManagersAsync(pathCreator);
            }

            return Container;
        }

        protected void SetMainWindowSetting()
        {
            // Does nothing when there is no current Application or it has no main window yet.
            var currentWindow = Application.Current?.MainWindow;
            if (currentWindow != null)
            {
                // Puts the main window in a resizable, maximized state with manual placement and
                // sizing.
                currentWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                currentWindow.ResizeMode = ResizeMode.CanResize;
                currentWindow.SizeToContent = SizeToContent.Manual;
                currentWindow.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Создаёт модель представления основного содержимого
        /// </summary>
        protected T CreateMainContentViewModel(DAMContainer container, string path = null)
        {
            var reader = IOContainer.Instance.Resolve<IImageReaderWrapper>();
            var pathsProvider = IOContainer.Instance.Resolve<IPathsProvider>();
            var loader = IOContainer.Instance.Resolve<IImageLoader>();
            // The first-launch flag is read at creation time, so a later change does not reach a
            // view model already built.
            var isFirstLaunch = SettingsProvider.DAMSettings.IsFirstLaunch;
            return CreateMainContentViewModel(container, reader, loader, pathsProvider, isFirstLaunch);
        }
        #endregion
    }
}
