/*
 * Takes every manager through its constructor and exposes them. The private OpenCatalog is reached
 * two ways: by the startup call InitManagersAsync, and by the NewCatalog command handler that the
 * constructor installs. Opening goes through IDBManager, then records the path as the last
 * catalog, then sets the navigator to all photos. Only the startup path runs a backup, and it runs
 * after opening. An exception from opening therefore skips the backup.
 */
using System.Threading.Tasks;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Managers;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Settings;

namespace Sydalin.DAM.Core.Containers
{
    /// <summary>
    /// Holds the catalog managers; InitManagersAsync opens the catalog they share and backs it up
    /// when the set backup frequency has come round.
    /// </summary>
    public class DAMContainer
    {
        private readonly IDBManager _dbManager;
        private readonly CatalogBackupManager _catalogBackupManager;

        public INodeManager NodeManager { get; }
        public IImagesManager ImagesManager { get; }
        public IFolderImporter FolderImporter { get; }
        public GalleryManager GalleryManager { get; }
        public BlackListManager BlackListManager { get; }
        public ImageAttributesManager ImageAttributesManager { get; }
        public IDispatcher UIDispatcher { get; }

        public DAMContainer(IDBManager dbManager, INodeManager nodeManager, IImagesManager imagesManager,
            IFolderImporter folderImporter, GalleryManager galleryManager, BlackListManager blackListManager,
            ImageAttributesManager imageAttributesManager, IDispatcher uiDispatcher, CatalogBackupManager catalogBackupManager)
        {
            _dbManager = dbManager;
            _catalogBackupManager = catalogBackupManager;
            NodeManager = nodeManager;
            ImagesManager = imagesManager;
            FolderImporter = folderImporter;
            GalleryManager = galleryManager;
            BlackListManager = blackListManager;
            ImageAttributesManager = imageAttributesManager;
            UIDispatcher = uiDispatcher;

            // Choosing a new catalog (onboarding) opens it at once.
            var mediator = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            // When no DAM mediator container is registered, this instance leaves NewCatalog
            // unwired.
            if (mediator != null)
            {
                // The handler takes the chosen catalog path and opens it as startup does, but runs
                // no backup.
                mediator.DamFilesCommands.NewCatalog.ActionExecute = OpenCatalog;
            }
        }

        public async Task InitManagersAsync(ICatalogPathCreator pathCreator)
        {
            // ConfigureAwait(false) lets the opening and the backup continue off the caller's
            // synchronization context.
            var catalogPath = await pathCreator.GetCatalogPathAsync().ConfigureAwait(false);
            OpenCatalog(catalogPath);
            // Uses the same path as the open. CatalogBackupManager returns at once when no file
            // exists at that path.
            _catalogBackupManager.BackUpIfDue(catalogPath);
        }

        /// <summary>
        /// The gallery starts at all photos of the catalog opened.
        /// </summary>
        private void OpenCatalog(string catalogPath)
        {
            _dbManager.OpenCatalog(catalogPath);
            // Set only after the open returned, so a catalog whose open throws is not remembered
            // as the last one.
            SettingsProvider.DAMSettings.LastCatalogPath = catalogPath;
            NodeManager.NodeNavigator.SetAllPhotosAsCurrentNode();
        }
    }
}
