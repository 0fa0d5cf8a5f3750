/*
 * Holds which folder node or collection the gallery shows and publishes ReadyForImagesLoading
 * whenever either is set, so the gallery reloads. The tree comes from the database manager's
 * catalog, so RootFolder is null and the Has checks are false while no catalog is open. The
 * constructor binds the create and remove collection commands. Both read the selection from
 * storage, edit the catalog, save it and publish the reload event.
 */
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Core.Storages;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// The folder tree and the collections of the open catalog. The gallery shows the current
    /// folder, or the current collection while one is chosen; the collection commands act on the
    /// selected images.
    /// </summary>
    public class NodeManager : INodeManager
    {
        private readonly IDBManager _dbManager;
        private readonly DAMStorage _storage;
        private FolderNodeModel _currentNode;
        private CollectionNodeModel _currentCollection;

        public NodeManager(IDBManager dbManager, DAMStorage storage)
        {
            _dbManager = dbManager;
            _storage = storage;
            // The navigator gets this instance, so its moves go through the CurrentNode setter.
            NodeNavigator = new NodeNavigator(this);

            var mediator = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            if (mediator != null)
            {
                mediator.NodeCommands.CreateCollection.ActionExecute = CreateCollection;
                mediator.NodeCommands.RemoveFromCollection.ActionExecute = RemoveFromCollection;
                // Removing is enabled only while a collection is shown, which RemoveFromCollection
                // relies on.
                mediator.NodeCommands.RemoveFromCollection.FunctionCanExecute = () => CurrentCollection != null;
            }
        }

        public FolderNodeModel RootFolder => _dbManager.Catalog?.RootFolder;

        /// <summary>
        /// Choosing a folder leaves the collection shown before.
        /// </summary>
        public FolderNodeModel CurrentNode
        {
            get => _currentNode;
            // Publishes even when the same node is set again.
            set
            {
                _currentNode = value;
                _currentCollection = null;
                RaiseReadyForImagesLoading();
            }
        }

        public CollectionNodeModel CurrentCollection
        {
            get => _currentCollection;
            // Leaves the current node as it was, so setting the collection back to null shows that
            // folder again.
            set
            {
                _currentCollection = value;
                RaiseReadyForImagesLoading();
            }
        }

        public NodeNavigator NodeNavigator { get; }

        public virtual Task InitNodesAsync()
        {
            // Fills only an empty current node; going through the setter also clears any
            // collection and publishes the reload event.
            CurrentNode ??= RootFolder;
            return Task.CompletedTask;
        }

        public bool HasNodes() => RootFolder?.Children.Any() ?? false;

        public bool HasCollections() => _dbManager.Catalog?.Collections.Any() ?? false;

        /// <summary>
        /// A new collection of the selected images, numbered after the ones there are.
        /// </summary>
        private void CreateCollection()
        {
            var collections = _dbManager.Catalog.Collections;
            collections.Add(new CollectionNodeModel
            {
                Name = $"{"Collection".Translate()} {collections.Count + 1}",
                ImageGuids = _storage.SelectedModels.Select(x => x.Guid).ToList()
            });
            _dbManager.SaveCatalog();
            RaiseReadyForImagesLoading();
        }

        private void RemoveFromCollection()
        {
            var guids = _storage.SelectedModels.Select(x => x.Guid).ToList();
            // Removes every selected guid from the shown collection; the images themselves stay in
            // the catalog.
            CurrentCollection.ImageGuids.RemoveAll(guids.Contains);
            _dbManager.SaveCatalog();
            RaiseReadyForImagesLoading();
        }

        private static void RaiseReadyForImagesLoading() =>
            EventContainer.EventInstance.EventAggregator.GetEvent<ReadyForImagesLoading>().Publish();
    }
}
