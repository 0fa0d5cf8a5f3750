/*
 * Adds the onboarding view model and the handler that runs when onboarding creates a catalog. The
 * handler builds a catalog path creator, gets the shared DAMContainer and queues the main content
 * and top menu setup on the UI dispatcher without awaiting it. It then loads the nodes, imports
 * the chosen folders under the root folder while reporting progress to onboarding, and finally
 * makes all photos the current node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.MVVM;
using Common.Settings.Trace;
using Sydalin.DAM.Core.Containers;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Logics;
using Sydalin.DAM.Core.Models.Import;
using Sydalin.DAM.Core.Settings;
using Sydalin.DAM.Infrastructure.Interfaces;
using Sydalin.DAM.Onboarding.Models;
using Sydalin.DAM.Onboarding.Progresses;
using Sydalin.DAM.Onboarding.ViewModels;
using Unity;

namespace Sydalin.DAM.AppBase.ViewModels
{
    /// <seealso cref="MainWindowViewModelBase{T}" />
    public abstract class Sydalin3MainWindowViewModel<T> : MainWindowViewModelBase<T>
        where T : ObservableItem
    {
        #region Fields
        private OnboardingMainViewModel _onboardingMainViewModel;
        #endregion

        #region Public properties

        public OnboardingMainViewModel OnboardingMainViewModel
        {
            get => _onboardingMainViewModel;
            set
            {
                if (_onboardingMainViewModel != value)
                {
                    _onboardingMainViewModel = value;
                    RaisePropertyChanged(nameof(OnboardingMainViewModel));
                }
            }
        }
        #endregion
        #region Protected methods

        /// <summary>
        /// Subclasses build the main content for the created catalog at the given path.
        /// </summary>
        protected abstract void InitMainContent(DAMContainer container, string path);

        protected Action<string, List<ImageFolderModel>> GetOnboardingCatalogCreatedAction()
        {
            // The async lambda compiles to an async void Action, so the invoker returns at the
            // first yielding await and cannot observe completion or exceptions.
            return async (path, folders) => await OnOnboardingCatalogCreatedAsync(path, folders);
        }

        private async Task OnOnboardingCatalogCreatedAsync(string path, List<ImageFolderModel> folders)
        {
            var pathsProvider = IOContainer.Instance.Resolve<IDAMPathsProvider>();
            var catalogDialog = IOContainer.Instance.Resolve<ICatalogDialog>();
            var debugSettingsProvider = IOContainer.Instance.Resolve<IDebugSettingsProvider>();
            var pathCreator = new CatalogPathCreator(pathsProvider, debugSettingsProvider, catalogDialog, path);
            // ConfigureAwait(false) lets the rest run off the UI thread, which is why the UI work
            // below goes through UIDispatcher.
            var container = await GetContainerAsync(pathCreator).ConfigureAwait(false);
            // Not awaited: the main content setup and the IsFirstLaunch reset run on the UI thread
            // while node loading and import continue here.
            container.UIDispatcher.InvokeAsync(() =>
            {
                InitMainContent(container, path);
                TopMenuViewModel.SetContainer(container);
                SettingsProvider.DAMSettings.IsFirstLaunch = false;
            }).DontAwait();
            var nodeManager = container.NodeManager;

            await nodeManager.InitNodesAsync();
            // Each selected folder becomes an add-folder request under the root folder. The Select
            // is lazy and is enumerated inside AddNewFolderAsync.
            var folderParams = folders.Select(folder => new AddFolderParameters(folder.FolderPath, nodeManager.RootFolder, true, false, false, true));
            var progress = new OnboardingProgressReporter(OnboardingMainViewModel);
            await container.FolderImporter.AddNewFolderAsync(folderParams, progress).ConfigureAwait(false);

            // Runs only after the import task has finished.
            nodeManager.NodeNavigator.SetAllPhotosAsCurrentNode();
        }
        #endregion
    }
}
