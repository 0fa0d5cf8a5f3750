using System.Linq;
using System.Threading.Tasks;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models.Nodes;

namespace Sydalin.DAM.Core.Managers
{
    /// <summary>
    /// The folder tree and the collections of the open catalog.
    /// </summary>
    public class NodeManager : INodeManager
    {
        private readonly IDBManager _dbManager;

        public NodeManager(IDBManager dbManager)
        {
            _dbManager = dbManager;
            NodeNavigator = new NodeNavigator(this);
        }

        public FolderNodeModel RootFolder => _dbManager.Catalog?.RootFolder;

        public FolderNodeModel CurrentNode { get; set; }

        public NodeNavigator NodeNavigator { get; }

        public virtual Task InitNodesAsync()
        {
            CurrentNode ??= RootFolder;
            return Task.CompletedTask;
        }

        public bool HasNodes() => RootFolder?.Children.Any() ?? false;

        public bool HasCollections() => _dbManager.Catalog?.Collections.Any() ?? false;
    }
}
